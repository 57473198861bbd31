/*
 * Maps view names, and pairs of model type and label, to view types, then builds views by
 * resolving those types from Unity. A view must be registered before the matching CreateView call
 * or that call throws. Views found by model also have their window's view model initialized with
 * the model through reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Jalvefen.SlickSchedule.Common.Views;
using Microsoft.Practices.Unity;

namespace Jalvefen.Outlook.Modules.Common.Views
{
	public class ViewFactory : IViewFactory
	{
		private readonly IUnityContainer m_container;
		/// <summary>
		/// Name lookups ignore case under the invariant culture, so "Settings" and "settings" name
		/// the same view.
		/// </summary>
		private readonly ConcurrentDictionary<string, Type> m_nameViewDict;
		/// <summary>
		/// Keyed by the exact model type and a case-sensitive label.
		/// </summary>
		private readonly ConcurrentDictionary<ValueTuple<Type,string>, Type> m_modelViewDict;
		
		public ViewFactory(IUnityContainer container)
		{
			if (container == null) throw new ArgumentNullException(nameof(container));
			m_container = container;
			m_nameViewDict = new ConcurrentDictionary<string, Type>(
				StringComparer.InvariantCultureIgnoreCase);
			m_modelViewDict = new ConcurrentDictionary<ValueTuple<Type, string>, Type>();
		}
	
		public object CreateView(string viewName)
		{
			Type type = null;
			// An unregistered name is an error, not a null result.
			if (m_nameViewDict.TryGetValue(viewName, out type))
			{
				return m_container.Resolve(type);
			}
            
			throw new InvalidOperationException(
				string.Format("Unable to find a registered view with name {0}", viewName));
		}
	
		public object CreateView(object model, string viewLabel)
		{
			if (model == null) throw new ArgumentNullException("model");
			if (String.IsNullOrEmpty(viewLabel))
				throw new ArgumentException(
					"viewLabel cannot be null or empty", "viewLabel");

			Type implementingType;
			// model.GetType() is the runtime type, e.g. a registration made with
			// RegisterModelView<Meeting> matches only objects whose type is exactly Meeting, not a
			// subclass of it.
			if (m_modelViewDict.TryGetValue(
				new ValueTuple<Type, string>(model.GetType(), viewLabel), out implementingType))
			{
				object view = m_container.Resolve(implementingType);
				var viewWindow = view as Window;
				// Only a Window's DataContext is initialized; other views are returned just as
				// resolved.
				if (viewWindow != null)
				{
					var viewModelT = viewWindow.DataContext;
					if (viewModelT != null)
					{
						// The model type is known only at run time, so the Initialize overload
						// taking the view model's generic argument is found by reflection and
						// called with this model.
						var viewModelInterface = viewModelT.GetType().GetInterface("IViewModel`1");
                        
						var modelType = viewModelInterface.GetGenericArguments()[0];
						var methodInfo= viewModelInterface.GetMethod("Initialize",new Type[] { modelType });
						methodInfo.Invoke(viewModelT, new object[] { model });
					}
				}
		
				return view;
			}
            
			throw new InvalidOperationException(
						"Unable to locate a view for this model.");
		}
	
		public void RegisterModelView<T>(string viewLabel, Type implementingType)
		{
			if (String.IsNullOrEmpty(viewLabel))
				throw new ArgumentException("Value cannot be null or empty", "viewLabel");
			if (implementingType == null) 
				throw new ArgumentNullException("implementingType");
            
			// Registering the same type and label again replaces the earlier view type.
			m_modelViewDict[new ValueTuple<Type, string>(typeof(T), viewLabel)] = implementingType;
		}

		public void RegisterView(string viewName, Type implementingType)
		{
			// Unlike model registrations, a repeated name is an error rather than a replacement.
			if (m_nameViewDict.ContainsKey(viewName))
				throw new InvalidOperationException(
					string.Format("{0} is already registered with the ViewFactory", viewName));
            
			m_nameViewDict.TryAdd(viewName, implementingType);
		}
	}
}
