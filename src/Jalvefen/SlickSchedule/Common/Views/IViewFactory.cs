/*
 * Creates views either by name or from a model plus label, using types registered beforehand with
 * RegisterView or RegisterModelView.
 */
using System;

namespace Jalvefen.SlickSchedule.Common.Views
{
	public interface IViewFactory
	{
		object CreateView(string viewName);
		object CreateView(object model, string viewLabel);
		void RegisterModelView<T>(string viewLabel, Type implementingType);
		void RegisterView(string viewName, Type implementingType);
	}
}
