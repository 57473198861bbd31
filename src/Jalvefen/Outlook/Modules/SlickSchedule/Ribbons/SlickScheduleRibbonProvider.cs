/*
 * Hosts the add-in's ribbon callbacks. The base class receives the map from Office ribbon IDs to
 * XML files, and the public methods here answer the ribbon. Scheduling clicks go through
 * DoSlickScheduling, which takes text from the clipboard, an open mail or the selection and passes
 * it to ISlickScheduleService. For items that carry ss:FoundDates, GetReScheduleContent and
 * GetReScheduleTaskContent build a menu of those dates. The matching action methods then move the
 * item to the date clicked, with each button's tag carrying the date text between the two steps.
 * Clipboard changes refresh every ribbon so that the clipboard button's enabled state follows the
 * clipboard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Jalvefen.Outlook.Modules.SlickSchedule.Properties;
using Jalvefen.Outlook.Modules.SlickSchedule.Service;
using Jalvefen.SlickSchedule.Common.Interop;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Document = Microsoft.Office.Interop.Word.Document;

namespace Jalvefen.Outlook.Modules.SlickSchedule.Ribbons
{
    public class SlickScheduleRibbonProvider : RibbonProviderBase
    {
        private IRibbonService ribbonService;
        private ISlickScheduleService slickScheduleService;

        public SlickScheduleRibbonProvider(IRibbonService ribbonService, ISlickScheduleService slickScheduleService)
            : base(ribbonService, ribbonPathToFileName)
        {
            if (ribbonService == null)
            {
                throw new ArgumentNullException("ribbonService");
            }

            if (slickScheduleService == null)
            {
                throw new ArgumentNullException("slickScheduleService");
            }

            this.ribbonService = ribbonService;
            this.slickScheduleService = slickScheduleService;
            // The static event keeps a reference to this handler. Each clipboard change then
            // refreshes the ribbons, so OnGetFromClipboardEnabled is evaluated again.
            ClipboardNotification.ClipboardUpdate += ClipboardNotification_ClipboardUpdate;
        }

        void ClipboardNotification_ClipboardUpdate(object sender, EventArgs e)
        {
            // All ribbons are refreshed, not just one, so the clipboard button stays current in
            // every open window.
            ribbonService.RefreshAllRibbons();
        }

        /// <summary>
        /// Keys are Office ribbon IDs and values are the customUI XML file names given to the base
        /// class. There is one entry each for the Explorer, appointment and task inspectors, and
        /// read-mode mail.
        /// </summary>
        private static Dictionary<string, string> ribbonPathToFileName = new Dictionary<string, string>{ 
                                                                                                          {"Microsoft.Outlook.Explorer", "ExplorerRibbon.xml"},
                                                                                                          {"Microsoft.Outlook.Appointment", "AppointmentRibbon.xml"},
                                                                                                          {"Microsoft.Outlook.Mail.Read", "MailRibbon.xml" },
                                                                                                          {"Microsoft.Outlook.Task", "TaskRibbon.xml" },
                                                                                                      };

        /// <summary>
        /// Keys are the image names requested by the ribbon and need not match the resource
        /// property names; for example, "ss_task_small" returns Resources.SSTaskSmall.
        /// </summary>
        private static Dictionary<string, Bitmap> imageDictionary = new Dictionary<string, Bitmap>{
                                                                                                        {"ss_large", Resources.ss_large},
                                                                                                        {"ss_small", Resources.ss_small},
                                                                                                        {"ss_task_small", Resources.SSTaskSmall},
                                                                                                        {"Task", Resources.Task},
                                                                                                        {"CalendarSmall", Resources.CalendarSmall},
                                                                                                        };

        #region RibbonProviderBase Implementation

        public override bool CanProvideImage(string imageName)
        {
            return imageDictionary.ContainsKey(imageName);
        }

        public override Bitmap GetRibbonImage(string imageName)
        {
            // This indexes the dictionary directly and throws KeyNotFoundException for an unknown
            // name, so check CanProvideImage first.
            return imageDictionary[imageName];
        }

        #endregion

        /// <summary>
        /// A null control marks the clipboard path. Otherwise the control's Context, which is the
        /// window hosting the ribbon, decides where the text comes from.
        /// </summary>
        private void DoSlickScheduling(IRibbonControl control, TargetOutlookAsset targetAssetType)
        {
            // Handle Ribbon execution via keyboard
            if (control == null)
            {
                // The clipboard path always creates an appointment, whatever targetAssetType was
                // passed. It does nothing unless the clipboard holds plain text.
                if (Clipboard.ContainsText(TextDataFormat.Text))
                {
                    slickScheduleService.ExecuteScheduling(Clipboard.GetText(TextDataFormat.Text), null, TargetOutlookAsset.Appointment);
                }
            }
            else
            {
                if (control.Context is Selection)
                {
                    Selection selection = control.Context as Selection;
                    // Outlook collections are 1-based, so this takes the first selected item; any
                    // other item type than a mail results in no action.
                    MailItem item = selection[1] as MailItem;

                    if (item != null)
                    {
                        slickScheduleService.ExecuteScheduling(item.Body, item, targetAssetType);
                    }
                }
                else if (control.Context is Inspector)
                {
                    Inspector inspector = control.Context as Inspector;
                    MailItem item = inspector.CurrentItem as MailItem;
                    // Only mail inspectors are handled; an inspector showing any other item type
                    // results in no action.
                    if (item != null)
                    {
                        Document doc = inspector.WordEditor;
                        // A Word-editor selection of three or more characters is scanned instead
                        // of the whole body. The mail is still passed so that its header and
                        // attachment are added.
                        if (doc.Application.Selection.Text.Length > 2)
                        {
                            slickScheduleService.ExecuteScheduling(doc.Application.Selection.Text, item, targetAssetType);
                        }
                        else
                        {
                            slickScheduleService.ExecuteScheduling(item.Body, item, targetAssetType);
                        }
                    }
                }
                else if (control.Context is Explorer)
                {
                    Explorer explorer = control.Context as Explorer;
                    if (explorer.Selection.Count > 0)
                    {
                        // Each selected mail gets its own ExecuteScheduling call, so selecting
                        // three messages opens three new items. Other selected items are skipped.
                        foreach (MailItem item in explorer.Selection.OfType<MailItem>())
                        {
                            slickScheduleService.ExecuteScheduling(item.Body, item, targetAssetType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the clipboard button is enabled
        /// </summary>
        /// <param name="control">The control.</param>
        public bool OnGetFromClipboardEnabled(IRibbonControl control)
        {
            // This is the same plain-text test that DoSlickScheduling makes before reading the
            // clipboard.
            return Clipboard.ContainsText(TextDataFormat.Text);
        }

        /// <summary>
        /// Called on Clipboard Click
        /// </summary>
        /// <param name="control">The control.</param>
        public void OnSlickScheduleClipboardClick(IRibbonControl control)
        {
            // Passing null instead of the control sends DoSlickScheduling down its clipboard
            // branch.
            DoSlickScheduling(null, TargetOutlookAsset.Appointment);
        }

        /// <summary>
        /// Called on Explorer Selection Click
        /// </summary>
        /// <param name="control">The control.</param>
        public void OnSlickScheduleClick(IRibbonControl control)
        {
            DoSlickScheduling(control, TargetOutlookAsset.Appointment);
        }

        /// <summary>
        /// Called on Explorer Task Click
        /// </summary>
        /// <param name="control">The control.</param>
        public void OnSlickScheduleTaskClick(IRibbonControl control)
        {
            // Unlike the clipboard path, the Selection, Inspector and Explorer branches honor this
            // Task target.
            DoSlickScheduling(control, TargetOutlookAsset.Task);
        }

        /// <summary>
        /// Builds the customUI menu XML for a task's reschedule dropdown from its ss:FoundDates
        /// value. It returns an empty string when the inspector item is not a task or lacks that
        /// property.
        /// </summary>
        public string GetReScheduleTaskContent(IRibbonControl control)
        {
            StringBuilder sb = new StringBuilder();
            TaskItem item = (control.Context as Inspector).CurrentItem as TaskItem;
            if (item != null)
            {
                foreach (UserProperty up in item.UserProperties)
                {
                    if (up.Name == "ss:FoundDates")
                    {
                        int index = 0;
                        sb.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" >");
                        string foundDates = up.Value as string;
                        // Each comma-separated entry is parsed, and entries that fail are dropped.
                        // A value at midnight shows as short date ("d"), and any other time as
                        // short date and time ("g"), both in the current culture.
                        if (!string.IsNullOrEmpty(foundDates))
                        {
                            foundDates.Split(',').AsEnumerable()
                                .Select(o =>
                                            {
                                                DateTime dt;
                                                if (DateTime.TryParse(o, out dt))
                                                {
                                                    return dt.Hour > 0 || dt.Minute > 0 || dt.Second > 0
                                                               ? dt.ToString("g")
                                                               : dt.ToString("d");
                                                }

                                                return null;
                                            }).Where(o => !string.IsNullOrEmpty(o))
                                .ToList()
                                .ForEach(o =>
                                             {
                                                 // The text is both label and tag, and
                                                 // OnRescheduleTaskAction parses the tag back, so
                                                 // these formats must stay parseable by
                                                 // DateTime.TryParse. Button ids run button0, button1
                                                 // and so on.
                                                 sb.AppendFormat(
                                                     "<button id=\"button{0}\" label=\"{1}\" onAction=\"OnRescheduleTaskAction\" screentip=\"Reschedule to {1}\" tag=\"{1}\"/>",
                                                     index, o);
                                                 index++;
                                             });
                        }
                        // index counts the buttons emitted, so when no entry parsed, the menu gets
                        // one disabled placeholder instead of being empty.
                        if (index == 0)
                        {
                            sb.Append("<button id=\"none\" label=\"No other dates found\" enabled=\"false\"/>");
                        }

                        sb.Append("</menu>");
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Works like GetReScheduleTaskContent but for appointments, and its buttons call
        /// OnRescheduleAppointmentAction instead.
        /// </summary>
        public string GetReScheduleContent(IRibbonControl control)
        {
            StringBuilder sb = new StringBuilder();
            AppointmentItem item = (control.Context as Inspector).CurrentItem as AppointmentItem;
            if (item != null)
            {
                foreach (UserProperty up in item.UserProperties)
                {
                    if (up.Name == "ss:FoundDates")
                    {
                        int index = 0;
                        sb.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2009/07/customui\" >");
                        string foundDates = up.Value as string;
                        if (!string.IsNullOrEmpty(foundDates))
                        {
                            foundDates.Split(',').AsEnumerable()
                                .Select(o =>
                                            {
                                                DateTime dt;
                                                if (DateTime.TryParse(o, out dt))
                                                {
                                                    return dt.Hour > 0 || dt.Minute > 0 || dt.Second > 0 ? dt.ToString("g") : dt.ToString("d");
                                                }

                                                return null;
                                            }).Where(o => !string.IsNullOrEmpty(o))
                                .ToList()
                                .ForEach(o =>
                                             {
                                                 sb.AppendFormat("<button id=\"button{0}\" label=\"{1}\" onAction=\"OnRescheduleAppointmentAction\" screentip=\"Reschedule to {1}\" tag=\"{1}\"/>", index, o);
                                                 index++;
                                             });
                        }
                        if (index == 0)
                        {
                            sb.Append("<button id=\"none\" label=\"No other dates found\" enabled=\"false\"/>");
                        }

                        sb.Append("</menu>");
                    }
                }
            }
            return sb.ToString();
        }

        public void OnRescheduleAppointmentAction(IRibbonControl control)
        {
            DateTime selectedTime;
            // A tag that fails to parse leaves the item unchanged.
            if (DateTime.TryParse(control.Tag, out selectedTime))
            {
                AppointmentItem item = (control.Context as Inspector).CurrentItem as AppointmentItem;
                if (item != null)
                {
                    // A date with a time replaces the start outright. A date-only value keeps the
                    // current start time on the new day, so a 09:30 appointment still starts at
                    // 09:30, with seconds zeroed.
                    if (selectedTime.Hour > 0 || selectedTime.Minute > 0 || selectedTime.Second > 0)
                    {
                        item.Start = selectedTime;
                    }
                    else
                    {
                        item.Start = new DateTime(selectedTime.Year, selectedTime.Month, selectedTime.Day, item.Start.Hour, item.Start.Minute, 0);
                    }
                }
            }
        }

        public void OnRescheduleTaskAction(IRibbonControl control)
        {
            DateTime selectedTime;
            if (DateTime.TryParse(control.Tag, out selectedTime))
            {
                TaskItem item = (control.Context as Inspector).CurrentItem as TaskItem;
                if (item != null)
                {
                    // The due date takes the chosen value in full, and the reminder is always
                    // switched on. A date-only entry keeps the old reminder's hour and minute, so
                    // an 08:15 reminder stays at 08:15 on the new day.
                    item.DueDate = selectedTime;
                    if (selectedTime.Hour > 0 || selectedTime.Minute > 0 || selectedTime.Second > 0)
                    {
                        item.ReminderSet = true;
                        item.ReminderTime = selectedTime;
                    }
                    else
                    {
                        item.ReminderSet = true;
                        item.ReminderTime = new DateTime(selectedTime.Year, selectedTime.Month, selectedTime.Day, item.ReminderTime.Hour, item.ReminderTime.Minute, 0);
                    }
                }
            }
        }

        public void OnReSlickScheduleClick(IRibbonControl control)
        {
            if (control.Context is Inspector)
            {
                AppointmentItem item = (control.Context as Inspector).CurrentItem as AppointmentItem;
                if (item != null)
                {
                    foreach (UserProperty up in item.UserProperties)
                    {
                        if (up.Name == "ss:FoundDates")
                        {
                        }
                    }
                }
            }
        }
    }
}
