/*
 * Backs the rule configuration editor by wrapping a DesignConfigurationModel and showing its rules
 * as view models built by the view model factory. Rules and Model.Rules are kept in step by hand,
 * and the add and remove commands change both lists. Accept saves the model and then raises
 * AcceptRequested. Cancel only raises CancelRequested and undoes nothing already changed in the
 * model.
 */
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace Jalvefen.Outlook.Modules.Radar.ViewModels
{
    public class ConfigurationViewModel : BindableBase, IViewModel<DesignConfigurationModel>
    {
        public DelegateCommand AcceptCommand
        {
            get { return m_AcceptCommand; }
            private set { m_AcceptCommand = value; }
        }

        public DelegateCommand CancelCommand
        {
            get { return m_CancelCommand; }
            private set { m_CancelCommand = value; }
        }

        public DelegateCommand AddDesignRuleCommand
        {
            get { return m_AddDesignRuleCommand; }
            private set { m_AddDesignRuleCommand = value; }
        }

        public DelegateCommand<IViewModel<DesignRuleModel>> RemoveDesignRuleCommand
        {
            get { return m_RemoveDesignRuleCommand; }
            private set { m_RemoveDesignRuleCommand = value; }
        }

        public DesignConfigurationModel Model
        {
            get { return m_Model; }
            internal set { m_Model = value; }
        }

        /// <summary>
        /// Holds the view models for Model.Rules, appended in the same order as their models; the
        /// setter replaces the collection without raising PropertyChanged.
        /// </summary>
        private ObservableCollection<IViewModel<DesignRuleModel>> m_Rules = new ObservableCollection<IViewModel<DesignRuleModel>>();

        private bool m_acceptRequested = false;

        public bool AcceptRequested
        {
            get { return m_acceptRequested; }
            set { SetProperty(ref m_acceptRequested, value); }
        }

        private bool m_cancelRequested = false;

        public bool CancelRequested
        {
            get { return m_cancelRequested; }
            set { SetProperty(ref m_cancelRequested, value); }
        }

        public ObservableCollection<IViewModel<DesignRuleModel>> Rules
        {
            get { return m_Rules; }
            set { m_Rules = value; }
        }

        private IRadarRuleRepository m_ruleRepository;
        private DelegateCommand m_AcceptCommand;
        private DelegateCommand m_CancelCommand;
        private DelegateCommand m_AddDesignRuleCommand;
        private DelegateCommand<IViewModel<DesignRuleModel>> m_RemoveDesignRuleCommand;
        private DesignConfigurationModel m_Model;
        private IViewModelFactory m_factory;
        private IRadarService m_radarService;

        /// <summary>
        /// All four dependencies are required; the constructor wires the commands and then loads
        /// the given model's rules through Initialize.
        /// </summary>
        public ConfigurationViewModel(IRadarRuleRepository ruleRepository, DesignConfigurationModel configurationModel, IViewModelFactory viewModelFactory, IRadarService radarService)
        {
            if (ruleRepository == null)
                throw new ArgumentNullException("ruleRepository");
            if (configurationModel == null)
                throw new ArgumentNullException("configurationModel");
            if (viewModelFactory == null)
                throw new ArgumentNullException("viewModelFactory");
            if (radarService == null)
                throw new ArgumentNullException("radarService");

            m_ruleRepository = ruleRepository;
            m_Model = configurationModel;
            m_factory = viewModelFactory;
            m_radarService = radarService;

            CancelCommand = new DelegateCommand(CancelCommand_Executed);
            AcceptCommand = new DelegateCommand(AcceptCommand_Executed);
            AddDesignRuleCommand = new DelegateCommand(AddDesignRuleCommand_Executed);
            RemoveDesignRuleCommand = new DelegateCommand<IViewModel<DesignRuleModel>>(RemoveDesignRuleCommand_Executed);

            Initialize(configurationModel);
        }

        /// <summary>
        /// Removes the view model and its model from the two lists; item must be non-null, because
        /// item.Model is read directly.
        /// </summary>
        private void RemoveDesignRuleCommand_Executed(IViewModel<DesignRuleModel> item)
        {
            Rules.Remove(item);
            this.Model.Rules.Remove(item.Model);
        }

        /// <summary>
        /// Appends one view model per rule in the model to Rules without clearing it first, then
        /// raises a change for Rules.
        /// </summary>
        public void Initialize(DesignConfigurationModel model)
        {
            this.Model = model;

            foreach (DesignRuleModel ruleModel in model.Rules)
            {
                Rules.Add(m_factory.CreateViewModel<DesignRuleModel>(ruleModel));
            }

            RaisePropertyChanged("Rules");
        }

        private void CancelCommand_Executed()
        {
            CancelRequested = true;
        }

        /// <summary>
        /// Save runs before the flag is set, so if Save throws, AcceptRequested stays false.
        /// </summary>
        private void AcceptCommand_Executed()
        {
            Model.Save();
            AcceptRequested = true;
        }

        private void AddDesignRuleCommand_Executed()
        {
            DesignRuleModel newRule = new DesignRuleModel();

            // Uses the default display's Id, or "unknown" when GetDefaultDisplay returns null.
            newRule.DisplayId = m_radarService.GetDefaultDisplay()?.Id ?? "unknown";

            newRule.MatchField = RadarAppointmentField.Subject;
            newRule.MatchType = MatchType.Contains;

            // The rule goes into the model list first and is then wrapped and appended to Rules,
            // so both lists end with this rule.
            Model.Rules.Add(newRule);

            var ruleViewModel = m_factory.CreateViewModel<DesignRuleModel>(newRule);

            // Only view models that implement IDesignRuleViewModel open expanded; any other view
            // model is added as the factory made it.
            var expandableViewModel = ruleViewModel as IDesignRuleViewModel;
            if (expandableViewModel != null)
                expandableViewModel.IsExpanded = true;

            Rules.Add(ruleViewModel);
        }
    }
}
