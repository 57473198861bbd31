/*
 * Edits a single DesignRuleModel. The match field, match type and text pass straight through to
 * the model, and each change also raises Title so the summary line refreshes. Triggers holds one
 * view model per model trigger; AddTriggerCommand updates both lists, and removing a trigger view
 * model from Triggers removes its model through the collection handler. Model is null until
 * Initialize runs, so the pass-through properties and Title need Initialize to have been called
 * first.
 */
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Jalvefen.Outlook.Modules.Radar.ViewModels
{
    public class DesignRuleViewModel : BindableBase, IViewModel<DesignRuleModel>, IDesignRuleViewModel
    {
        public DesignRuleModel Model
        {
            get { return m_Model; }
            internal set { m_Model = value; }
        }

        public DelegateCommand AddTriggerCommand
        {
            get { return m_AddTriggerCommand; }
            private set { m_AddTriggerCommand = value; }
        }

        public ObservableCollection<IViewModel<DesignTriggerModel>> Triggers
        {
            get { return m_Triggers; }
            set { m_Triggers = value; }
        }

        /// <summary>
        /// Offers only Subject and Location; a new array is built on each read.
        /// </summary>
        public RadarAppointmentField[] MatchFields
        {
            get
            {
                return new RadarAppointmentField[] { RadarAppointmentField.Subject, RadarAppointmentField.Location };
            }
        }

        /// <summary>
        /// Offers three match types; a new array is built on each read.
        /// </summary>
        public MatchType[] MatchTypes
        {
            get
            {
                return new MatchType[] { MatchType.Contains, MatchType.Regex, MatchType.StartsWith };
            }
        }

        public MatchType SelectedMatchType
        {
            get { return Model.MatchType; }
            set
            {
                Model.MatchType = value;
                RaisePropertyChanged("SelectedMatchType");
                RaisePropertyChanged("Title");
            }
        }

        public RadarAppointmentField SelectedMatchField
        {
            get { return Model.MatchField; }
            set
            {
                Model.MatchField = value;
                RaisePropertyChanged("SelectedMatchField");
                RaisePropertyChanged("Title");
            }
        }

        public String MatchText
        {
            get { return Model.MatchText; }
            set
            {
                Model.MatchText = value;
                RaisePropertyChanged("MatchText");
                RaisePropertyChanged("Title");
            }
        }

        private bool m_IsExpanded = false;

        public bool IsExpanded
        {
            get { return m_IsExpanded; }
            set { SetProperty(ref m_IsExpanded, value); }
        }

        /// <summary>
        /// Example: MatchField Location, MatchType StartsWith and MatchText Room 4 give Location
        /// starts with "Room 4". A default rule always shows Default Rule, and a field or type
        /// missing from the switches adds no words.
        /// </summary>
        public string Title
        {
            get
            {
                if (Model.IsDefault)
                    return "Default Rule";

                String description = "";

                switch (Model.MatchField)
                {
                    case RadarAppointmentField.Subject:
                        description += "Subject ";
                        break;

                    case RadarAppointmentField.Location:
                        description += "Location ";
                        break;
                }

                switch (Model.MatchType)
                {
                    case MatchType.Contains:
                        description += "contains ";
                        break;
                    case MatchType.Regex:
                        description += "matches pattern ";
                        break;

                    case MatchType.StartsWith:
                        description += "starts with ";
                        break;
                }

                // A null MatchText formats as an empty string, which gives for example Subject
                // contains "".
                description += String.Format("\"{0}\"", Model.MatchText);

                return description;
            }
        }

        public bool IsDefault
        {
            get
            {
                return Model.IsDefault;
            }
        }

        private IViewModelFactory m_factory;
        private DesignRuleModel m_Model;
        private ObservableCollection<IViewModel<DesignTriggerModel>> m_Triggers = new ObservableCollection<IViewModel<DesignTriggerModel>>();

        private DelegateCommand m_AddTriggerCommand;
        private IRadarService m_radarService;

        public DesignRuleViewModel(IViewModelFactory factory, IRadarService radarService)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            if (radarService == null)
                throw new ArgumentNullException("radarService");

            m_factory = factory;
            m_radarService = radarService;

            AddTriggerCommand = new DelegateCommand(AddTriggerCommand_Executed);
        }

        /// <summary>
        /// A new trigger starts one hour before the appointment.
        /// </summary>
        private void AddTriggerCommand_Executed()
        {
            var newTrigger = new DesignTriggerModel();
            newTrigger.LeadTime = TimeSpan.FromMinutes(60);

            var display = m_radarService.GetRadarDisplay(Model.DisplayId);
            // DisplayConfiguration stays null when GetRadarDisplay returns null for the rule's
            // DisplayId.
            newTrigger.DisplayConfiguration = display?.Factory.CreateRadarRuleDisplayConfig();

            var newTriggerViewModel = m_factory.CreateViewModel<DesignTriggerModel>(newTrigger);

            // Both lists gain the trigger here, because the CollectionChanged handler acts only on
            // removals.
            Model.Triggers.Add(newTrigger);
            Triggers.Add(newTriggerViewModel);
        }

        public void Initialize(DesignRuleModel model)
        {
            Model = model;

            foreach (var trigger in model.Triggers)
                Triggers.Add(m_factory.CreateViewModel<DesignTriggerModel>(trigger));

            // Subscribed after the initial fill, so loading the existing triggers runs no handler
            // code.
            Triggers.CollectionChanged += Triggers_CollectionChanged;
        }

        /// <summary>
        /// Mirrors removals from Triggers into Model.Triggers. Add, Replace, Move and Reset are
        /// ignored, so a Clear, which raises Reset, leaves the model's triggers in place.
        /// </summary>
        private void Triggers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (IViewModel<DesignTriggerModel> removed in e.OldItems)
                {
                    Model.Triggers.Remove(removed.Model);
                }
            }
        }
    }
}
