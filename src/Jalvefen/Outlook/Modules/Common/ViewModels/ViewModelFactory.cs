/*
 * Creates a view model by resolving the IViewModel<T> registered in Unity and passing the model to
 * its Initialize before returning it. Each call resolves again, so the instance's lifetime follows
 * its Unity registration.
 */
using System;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Microsoft.Practices.Unity;

namespace Jalvefen.Outlook.Modules.Common.ViewModels
{
	public class ViewModelFactory : IViewModelFactory
	{
		private readonly IUnityContainer m_unityContainer;
	
		public ViewModelFactory(IUnityContainer unityContainer)
		{
			if (unityContainer == null) throw new ArgumentNullException(nameof(unityContainer));
			m_unityContainer = unityContainer;
		}
	
		public Jalvefen.SlickSchedule.Common.ViewModels.IViewModel<T> CreateViewModel<T>(T model)
		{
			var viewModel = m_unityContainer.Resolve<IViewModel<T>>();
			viewModel.Initialize(model);
			return viewModel;
		}
	}
}
