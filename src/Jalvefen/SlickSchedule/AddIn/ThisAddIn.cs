using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Core;
using Microsoft.Practices.Unity;
using Prism;
using Prism.Unity;
using Prism.Modularity;
using System.Windows;
using Prism.Events;
using Jalvefen.SlickSchedule.Common;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.SlickSchedule.Common.Interop;
using Jalvefen.SlickSchedule.Common.Events;
using Jalvefen.SlickSchedule.Common.Views;

namespace Jalvefen.SlickSchedule.AddIn
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Implementation of the Add-In class, our entry point
    /// into the plugin.
    /// </summary>
    /// <remarks>
    /// This class is very important, but we'll just be passing the buck
    /// to the OutlookBootstrapper class to prevent this file from turning
    /// into a bloated mess.  From here, we set up our host items
    /// and call for the bootstrapper to do its thing.
    /// </remarks>
    public partial class ThisAddIn : IUIHost
    {
        private OutlookBootstrapper bootstrapper;
        private IViewFactory viewFactory;
        private IEventAggregator eventAggregator;
        private ILogger logger;
        private Outlook.Application outlookApplication;

        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            // CREATE OUR IOC CONTAINER, SETUP OUR VIEWS, AND KICK EVERYTHING OFF
            bootstrapper = new OutlookBootstrapper(this);
            // This runs when Office asks for the ribbon, before Startup fires, so the container
            // exists for the ribbon service resolved next and for the shutdown and options
            // handlers.
            bootstrapper.Run();

            return bootstrapper.Container.Resolve<Common.Outlook.Ribbon.IRibbonService>().GetExtensibilityObject();
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            viewFactory = bootstrapper.Container.Resolve<IViewFactory>();
            eventAggregator = bootstrapper.Container.Resolve<IEventAggregator>();
            logger = bootstrapper.Container.Resolve<ILoggingService>().GetLogger("ThisAddIn");

            bootstrapper.Container.Resolve<Common.Outlook.IOutlookAdapter>().Initialize(outlookApplication);
            outlookApplication.OptionsPagesAdd += outlookPropertyPages_Loaded;
            ((Outlook.ApplicationEvents_11_Event)outlookApplication).Quit += OnApplicationQuit;

            bootstrapper.Container.Resolve<Common.Updates.IUpdateService>().CheckForUpdatesAsync(TimeSpan.FromSeconds(10));
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            bootstrapper.Container.Resolve<ILoggingService>().GetLogger("ThisAddIn").Info("Shutting down");
            // When the event aggregator is null, only the log line is written and no ShutdownEvent
            // is published.
            eventAggregator?.GetEvent<ShutdownEvent>().Publish("Clean shutdown from " + GetType().ToString());
        }

        private void OnApplicationQuit()
        {
            bootstrapper.Container.Resolve<ILoggingService>().GetLogger("ThisAddIn").Info("Shutting down");
        }

        // Handles integration with the outlook Options panel
        private void outlookPropertyPages_Loaded(Outlook.PropertyPages pages)
        {
            // The options control comes from the container, so its dependencies are injected. It
            // is added with an empty caption.
            pages.Add(bootstrapper.Container.Resolve<OptionsControl>(), "");
        }

        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form winForm)
        {
            // Wraps Outlook's active window as the Windows Forms owner so the form is modal over
            // it.
            OfficeWin32Window parentWindowWrapper = new OfficeWin32Window(outlookApplication.ActiveWindow());
            return winForm.ShowDialog(parentWindowWrapper);
        }


        private ConcurrentDictionary<object, Window> viewModelWindows = new ConcurrentDictionary<object, Window>();
        private ConcurrentStack<Window> modalWindowStack = new ConcurrentStack<Window>();
        object missingValue = Type.Missing;

        //
        // Shows a view for a given model, assuming there isn't already one
        // shown for the model
        //
        // Args:
        //  viewLabel: The label to use to resolve the type to instantiate
        //      for the view
        //  model: The model to show the view for
        //
        // Returns:
        //  Returns the dialog result after the dialog has been closed
        //
        public bool? ShowModelModal(string viewLabel, object model)
        {
            // Locate and create the view
            Window view = viewFactory.CreateView(model, viewLabel) as Window;
            // A view is tracked under its DataContext only when it has one. A second window for
            // the same view model replaces the first entry.
            if (view.DataContext != null)
            {
                viewModelWindows[view.DataContext] = view;
            }

            Window topmostWindow = null;

            // The topmost open modal is handed to ShowWindowModal as this view's owner, and
            // ShowWindowModal then pushes the new view, which its Closed handler pops again. An
            // empty stack leaves the owner null.
            modalWindowStack.TryPeek(out topmostWindow);

            // Show the view as a modal
            return ShowWindowModal(view, topmostWindow);
        }
    
        //
        // Shows the view associated with the given view model as a modal dialog,
        // using the owner view model to locate the view's owning window
        //
        public bool? ShowViewModal(string viewName, object ownerViewModel)
        {
            Window owner = null;
            if (ownerViewModel != null)
            {
                // An unknown or already closed view model leaves the owner null, so the view falls
                // back to the Outlook main window.
                viewModelWindows.TryGetValue(ownerViewModel, out owner);
            }

            return ShowViewModalInternal(viewName, owner);
        }

        //
        // Shows the view associated with the given view model as a modal dialog
        //
        public bool? ShowViewModalInternal(string viewName, Window ownerWindow)
        {
            logger.Debug(string.Format("ShowViewModal view '{0}'", viewName));

            try
            {
                // Locate and create the view
                Window view = viewFactory.CreateView(viewName) as Window;
                if (view.DataContext != null)
                {
                    viewModelWindows[view.DataContext] = view;
                }

                return ShowWindowModal(view, ownerWindow);
            }
            catch (Exception ex)
            {
                logger.Error(ex, string.Format("Failed to show view {0}", viewName));
                return null;
            }
        }

        //
        // Shows the given window as a modal, optionally specifying an owner
        //
        private bool? ShowWindowModal(Window view, Window ownerWindow)
        {
            // This is attached before ShowDialog, which blocks until the window closes. The
            // handler drops the view model's mapping so closed windows are not kept alive. It also
            // pops the stack, taking the topmost entry, which is not always this view.
            view.Closed += (sender, args) =>
                {
                    Window dummy;
                    // make sure we remove it from our window->vm mapping
                    // so we don't leak memory
                    if (view.DataContext != null && viewModelWindows.ContainsKey(view.DataContext))
                    {
                        viewModelWindows.TryRemove(view.DataContext, out dummy);
                    }

                    Window top;
                    modalWindowStack.TryPop(out top);
                };

            // With no owning WPF window, the view is parented to the Outlook process's main window
            // handle through WindowInteropHelper, so the dialog stays modal over Outlook.
            if (ownerWindow == null)
            {
                System.Windows.Interop.WindowInteropHelper interopHelper = new System.Windows.Interop.WindowInteropHelper(view);
                interopHelper.Owner = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

                view.WindowStartupLocation = WindowStartupLocation.Manual;

                try
                {
                    var parentScreen = System.Windows.Forms.Screen.FromHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                }
                catch { }
            }
            else
            {
                view.Owner = ownerWindow;
            }

            // The view is pushed just before showing, so a nested ShowModelModal called while this
            // dialog is open peeks it and uses it as the owner.
            modalWindowStack.Push(view);

            // Show the view as a modal
            return view.ShowDialog();

        }

        public Version ApplicationVersion
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; }
        }

    }
}
