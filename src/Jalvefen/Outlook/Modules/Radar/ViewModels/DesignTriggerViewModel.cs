/*
 * Shows one trigger inside a rule's list. LeadTime reads and writes the model directly without
 * raising change notifications, and ConfigureCommand opens the trigger configuration dialog
 * modally through the UI host.
 */
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Windows.Controls;

namespace Jalvefen.Outlook.Modules.Radar.ViewModels
{
    public class DesignTriggerViewModel : BindableBase, IViewModel<DesignTriggerModel>
    {
        private IUIHost m_uiHost;

        public DelegateCommand ConfigureCommand
        {
            get { return m_configureCommand; }
            private set { m_configureCommand = value; }
        }

        public TimeSpan LeadTime
        {
            get { return Model.LeadTime; }
            set { Model.LeadTime = value; }
        }

        public String ConfigurationText
        {
            get
            {
                return "Configure...";
            }
        }

        public DesignTriggerModel Model
        {
            get { return m_Model; }
            internal set { m_Model = value; }
        }

        private DelegateCommand m_configureCommand;
        private DesignTriggerModel m_Model;

        public DesignTriggerViewModel(IUIHost uiHost)
        {
            if (uiHost == null)
                throw new ArgumentNullException("uiHost");

            m_uiHost = uiHost;
            ConfigureCommand = new DelegateCommand(ConfigureCommand_Executed);
        }

        private void ConfigureCommand_Executed()
        {
            // The "configure" key matches the model view that RadarModule registers for
            // DesignTriggerModel, so the host shows DesignTriggerConfigurationView for this model.
            m_uiHost.ShowModelModal("configure", Model);
        }

        public void Initialize(DesignTriggerModel model)
        {
            Model = model;
        }
    }
}
