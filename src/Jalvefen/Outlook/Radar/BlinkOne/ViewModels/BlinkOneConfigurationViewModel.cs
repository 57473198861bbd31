/*
 * Backs the BlinkOne config editor. It wraps each step of a rule config's pattern in one preset
 * view model and keeps the Transitions list in step with the config's Pattern list. Initialize
 * must run before anything else, since adding steps writes to the model it sets. Additions go
 * through AddTransitionCommand, which updates both lists. Removals made on Transitions are copied
 * into Pattern by a collection handler. Error is a summary, recomputed whenever a child raises an
 * Error change or a step is removed.
 */
using System;
using System.ComponentModel;

using Prism.Mvvm;
using Prism.Commands;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Jalvefen.Outlook.Radar.BlinkOne.ViewModels
{
    public class BlinkOneConfigurationViewModel : BindableBase, IViewModel<BlinkOneRuleDisplayConfig>, IDataErrorInfo
    {
        private string error = "";
        public string Error
        {
            get { return this.error; }
            set { SetProperty(ref this.error, value); }
        }

        /// <summary>
        /// Replacing this collection through the setter detaches the CollectionChanged
        /// subscription, so removals from the new collection no longer reach the model.
        /// </summary>
        private ObservableCollection<IViewModel<BlinkOneDevicePreset>> transitions = new ObservableCollection<IViewModel<BlinkOneDevicePreset>>();

        public ObservableCollection<IViewModel<BlinkOneDevicePreset>> Transitions
        {
            get { return this.transitions; }
            set { this.transitions = value; }
        }

        private IViewModelFactory vmFactory;

        private BlinkOneRuleDisplayConfig model;

        public BlinkOneRuleDisplayConfig Model
        {
            get
            {
                return this.model;
            }
        }

        public BlinkOneConfigurationViewModel(IViewModelFactory vmFactory)
        {
            if (vmFactory == null)
            {
                throw new ArgumentNullException("vmFactory");
            }
            this.vmFactory = vmFactory;
            this.AddTransitionCommand = new DelegateCommand(add);
        }

        private DelegateCommand addTransitionCommand;

        public DelegateCommand AddTransitionCommand
        {
            get { return this.addTransitionCommand; }
            private set { this.addTransitionCommand = value; }
        }

        /// <summary>
        /// New steps default to 1000 ms and #FFFFFF.
        /// </summary>
        private void add()
        {
            var preset = new BlinkOneDevicePreset()
            {
                Milliseconds = 1000,
                Color = "#FFFFFF"
            };
            var viewModel = vmFactory.CreateViewModel( preset );
            this.subscribeToViewModel(viewModel);

            // The collection handler reacts only to Remove, so the model has to be updated here by
            // hand. Model is null until Initialize runs, so calling this earlier throws.
            this.model.Pattern.Add(preset);
            this.Transitions.Add(viewModel);
        }

        private void subscribeToViewModel( IViewModel<BlinkOneDevicePreset> vm ){
			
			// A view model that does not raise PropertyChanged still shows up in the list, but its
			// edits never refresh the error summary.
			var viewModelNPC = vm as INotifyPropertyChanged;
			if (viewModelNPC != null)
			{
                viewModelNPC.PropertyChanged += OnTransitions_PropertyChanged;
			}
        }

        public String this[string columnName]
        {
            // No per-column errors are reported here; validation shows up only through Error.
            get { return ""; }
        }

        private void parseErrors()
        {
            bool anyErrors = false;
            // Every transition view model must implement IDataErrorInfo, or Cast throws when the
            // loop reaches it. The first one with a non-empty Error sets the summary.
            foreach( var item in this.Transitions?.Cast<IDataErrorInfo>() ){
                if( item.Error?.Length > 0 ){
                    anyErrors = true;
                    break;
                }
            }
            if (anyErrors)
            {
                this.Error = "One more more transitions is in error.";
            }
            else
            {
                this.Error = "";
            }
        }

        public void Initialize(BlinkOneRuleDisplayConfig model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            this.model = model;
            buildTransitions();
        }

        private void buildTransitions(){
            foreach( var item in this.model.Pattern ){
                var viewModel = this.vmFactory.CreateViewModel(item);
                this.subscribeToViewModel(viewModel);
                this.Transitions.Add(viewModel);
            }
            // The handler is attached after the existing steps are added, so building the list
            // does not trigger it; only later changes do.
            this.Transitions.CollectionChanged += OnTransitions_CollectionChanged;
        }

        private void OnTransitions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e){
            if (e.Action == NotifyCollectionChangedAction.Remove){
                // Removal matches by reference to the preset each view model wraps, so the exact
                // step object leaves Pattern even if another step holds equal values.
                foreach( IViewModel<BlinkOneDevicePreset> item in e.OldItems ){
                    this.Model.Pattern.Remove(item.Model);
                }
                this.parseErrors();
            }
        }

        private void OnTransitions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Error matters here. Color and duration edits go straight into the shared preset
            // through the child view model.
            if (e.PropertyName == "Error"){
                this.parseErrors();
            }
        }
    }
}
