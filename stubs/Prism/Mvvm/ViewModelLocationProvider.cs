// Stand-in for the Prism library (not the real thing): finds and builds the view model of a view.
// It names no WPF type, so it loads where WPF does not (Mono).
using System;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static Func<Type, object> defaultViewModelFactory = Activator.CreateInstance;

        /// <summary>Sets how a view model is built from its type (by default, its parameterless constructor).</summary>
        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory)
        {
            if (viewModelFactory == null)
                throw new ArgumentNullException(nameof(viewModelFactory));
            defaultViewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Builds the view model of the view and hands both to setDataContext; does nothing when
        /// no view model type matches the view's.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));
            if (setDataContext == null)
                throw new ArgumentNullException(nameof(setDataContext));
            Type viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
                return;
            setDataContext(view, defaultViewModelFactory(viewModelType));
        }

        /// <summary>
        /// By convention, A.Views.FooView has the view model A.ViewModels.FooViewModel (and
        /// A.Views.Foo has A.ViewModels.FooViewModel), in the view's assembly. Null when none.
        /// </summary>
        public static Type GetViewModelType(Type viewType)
        {
            if (viewType == null)
                throw new ArgumentNullException(nameof(viewType));
            string ns = viewType.Namespace ?? "";
            string viewModelNamespace;
            if (ns == "Views")
                viewModelNamespace = "ViewModels";
            else if (ns.EndsWith(".Views", StringComparison.Ordinal))
                viewModelNamespace = ns.Substring(0, ns.Length - "Views".Length) + "ViewModels";
            else if (ns.Contains(".Views."))
                viewModelNamespace = ns.Replace(".Views.", ".ViewModels.");
            else
                viewModelNamespace = ns;
            string name = viewType.Name;
            string viewModelName = name.EndsWith("View", StringComparison.Ordinal) ? name + "Model" : name + "ViewModel";
            string fullName = viewModelNamespace.Length == 0 ? viewModelName : viewModelNamespace + "." + viewModelName;
            return viewType.Assembly.GetType(fullName, false);
        }
    }
}
