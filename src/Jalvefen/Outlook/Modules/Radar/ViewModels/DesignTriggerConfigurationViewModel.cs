/*
 * Drives the dialog that configures one trigger's display settings. The editor control is created
 * lazily from the model's DisplayConfiguration. When the editor's DataContext reports that Error
 * changed, AcceptCommand re-checks whether it can run, and acceptance is allowed while
 * IDataErrorInfo.Error is null or empty. Accept and Cancel only set flags.
 */
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace Jalvefen.Outlook.Modules.Radar.ViewModels
{
    public class DesignTriggerConfigurationViewModel : BindableBase, IViewModel<DesignTriggerModel>
    {
        private DelegateCommand m_AcceptCommand;
        private DelegateCommand m_CancelCommand;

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

        private bool m_AcceptRequested;

        public bool AcceptRequested
        {
            get { return m_AcceptRequested; }
            set { SetProperty(ref m_AcceptRequested, value); }
        }

        private bool m_CancelRequested;

        public bool CancelRequested
        {
            get { return m_CancelRequested; }
            set { SetProperty(ref m_CancelRequested, value); }
        }

        private object m_DisplayConfigurationControl;

        /// <summary>
        /// Built on the first read after a model is set and cached from then on; a null result is
        /// retried on the next read. Only a UserControl's DataContext is watched for error changes.
        /// </summary>
        public object ConfigurationControl
        {
            get
            {
                if (m_DisplayConfigurationControl == null)
                {
                    m_DisplayConfigurationControl = Model?.DisplayConfiguration?.CreateEditorControl();

                    UserControl uc = m_DisplayConfigurationControl as UserControl;
                    if (uc != null)
                    {
                        var vm = uc?.DataContext as INotifyPropertyChanged;
                        if (vm != null)
                            vm.PropertyChanged += Vm_PropertyChanged;
                    }
                }

                return m_DisplayConfigurationControl;
            }
        }

        private DesignTriggerModel m_Model;

        public DesignTriggerModel Model
        {
            get { return m_Model; }
            set { m_Model = value; }
        }

        /// <summary>
        /// Whole days count as hours: 1 day 2 hours gives "26 Hour(s) before Appointment".
        /// </summary>
        public string Title
        {
            get
            {
                var triggerDescription = new List<String>();
                if (Model != null)
                {
                    TimeSpan span = Model.LeadTime;

                    // Example: a lead time of 90 minutes gives "1 Hour(s),30 Minute(s) before
                    // Appointment", with the parts joined by a bare comma. Zero, negative or
                    // sub-second lead times give an empty string.
                    if ((int)span.TotalHours > 0)
                        triggerDescription.Add(String.Format("{0} Hour(s)", (int)span.TotalHours));

                    if (span.Minutes > 0)
                        triggerDescription.Add(String.Format("{0} Minute(s)", span.Minutes));

                    if (span.Seconds > 0)
                        triggerDescription.Add(String.Format("{0} Second(s)", span.Seconds));
                }

                if (triggerDescription.Count > 0)
                    return String.Format("{0} before Appointment", String.Join(",", triggerDescription.ToArray()));

                return "";
            }
        }

        /// <summary>
        /// Valid unless the editor is a UserControl whose DataContext implements IDataErrorInfo and
        /// reports a non-empty Error; before the control exists it is always valid.
        /// </summary>
        public bool ConfigurationControlIsValid
        {
            get
            {
                if (m_DisplayConfigurationControl != null)
                {
                    var uc = m_DisplayConfigurationControl as UserControl;
                    if (uc != null)
                    {
                        var idei = uc.DataContext as IDataErrorInfo;
                        if (idei != null)
                            return String.IsNullOrEmpty(idei.Error);
                    }
                }

                return true;
            }
        }

        public DesignTriggerConfigurationViewModel()
        {
            CancelCommand = new DelegateCommand(CancelCommand_Executed);
            // CanExecute is queried again when Vm_PropertyChanged calls RaiseCanExecuteChanged.
            AcceptCommand = new DelegateCommand(AcceptCommand_Executed, CanExecuteAcceptCommand);
        }

        private bool CanExecuteAcceptCommand()
        {
            return ConfigurationControlIsValid;
        }

        public void Initialize(DesignTriggerModel model)
        {
            Model = model;

            // Raising ConfigurationControl prompts bound views to read it, and that read creates
            // the editor for the new model.
            RaisePropertyChanged("ConfigurationControl");
            RaisePropertyChanged("Title");
        }

        private void CancelCommand_Executed()
        {
            CancelRequested = true;
        }

        private void AcceptCommand_Executed()
        {
            AcceptRequested = true;
        }

        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Error matters here, since it alone drives ConfigurationControlIsValid.
            if (e.PropertyName == "Error")
            {
                AcceptCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
