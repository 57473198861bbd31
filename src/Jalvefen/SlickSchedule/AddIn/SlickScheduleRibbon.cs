/*
 * Acts as the Outlook ribbon extension. It supplies ribbon XML for each window type and turns mail
 * text, a Word selection or clipboard text into a new appointment or task, dated by whatever
 * DateExtractor.DateFinder picks from the text. Ribbon callbacks go through ScheduleIt, then
 * ExecuteSlickScheduling, then GenerateAppointment or GenerateTask. Each of those stores the
 * finder's top candidate dates in an "ss:FoundDates" user property on the new item. Later,
 * GetReScheduleContent and GetReScheduleTaskContent read that property to build dynamic menus,
 * whose buttons call the reschedule actions with the chosen date in their tag. The ribbon field is
 * set by Ribbon_Load and is invalidated on clipboard changes, so clipboard-dependent controls
 * re-query their state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace Jalvefen.SlickSchedule.AddIn
{
    /// <summary>
    /// Office resolves ribbon callbacks such as onAction and getContent by name on this COM-visible
    /// object, so the public callback signatures must match what the ribbon XML names.
    /// </summary>
    [ComVisible(true)]
    public class SlickScheduleRibbon : IRibbonExtensibility
    {
        /// <summary>
        /// Stays null until Office calls Ribbon_Load, which is why OnClipboardUpdated checks it
        /// before invalidating.
        /// </summary>
        private IRibbonUI ribbon;

        public SlickScheduleRibbon()
        {
            // Subscribing here means every clipboard change invalidates the ribbon, so
            // OnGetFromClipboardEnabled is asked again and the clipboard button's enabled state
            // follows the clipboard's contents.
            Interop.ClipboardNotification.ClipboardUpdate += OnClipboardUpdated;
        }
        /// <summary>
        /// Office calls this once per ribbon id; appointment, read-mail and task inspectors each
        /// get their own XML, and any other id, such as the main Explorer window, falls through to
        /// the general ribbon.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            if (ribbonID == "Microsoft.Outlook.Appointment")
            {
                return GetResourceText("Jalvefen.SlickSchedule.AddIn.AppointmentRibbon.xml");
            }

            if (ribbonID == "Microsoft.Outlook.Mail.Read")
            {
                return GetResourceText("Jalvefen.SlickSchedule.AddIn.MailRibbon.xml");
            }

            if (ribbonID == "Microsoft.Outlook.Task")
            {
                return GetResourceText("Jalvefen.SlickSchedule.AddIn.TaskRibbon.xml");
            }
            
            return GetResourceText("Jalvefen.SlickSchedule.AddIn.SlickScheduleRibbon.xml");
        }

        /// <summary>
        /// Joins recipient display names with a bare comma, so recipients "A" and "B" give "A,B"
        /// and a mail with no recipients gives an empty string.
        /// </summary>
        private string GetRecipientString(dynamic currentItem)
        {
            var recipientList = new List<string>();
            foreach (Recipient recipient in currentItem.Recipients)
            {
                recipientList.Add(recipient.Name);
            }

            return string.Join(",", recipientList.ToArray());  
        }

        /// <summary>
        /// A null item counts as not mail; otherwise the message class must equal "IPM.Note"
        /// ignoring case.
        /// </summary>
        private static bool IsMail(dynamic outlookItem)
        {
            if (outlookItem == null)
            {
                return false;
            }

            return string.Compare(outlookItem.messageClass, "IPM.Note", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// The finder is built with the current year, and both removal expressions are registered
        /// before the text is loaded and Execute runs; foundDate and finder.TopHits are then passed
        /// on so the new item can keep the other candidates. Target values other than Appointment
        /// and Task create nothing.
        /// </summary>
        public void ExecuteSlickScheduling(string body, MailItem item, TargetOutlookAsset targetAssetType)
        {
            var issued = DateTime.Now;
            var finder = new DateExtractor.DateFinder(issued.Year);
           
            finder.RemovalExpressions.Add(DateExtractor.DateFinder.EmailHeaderRegex);
            finder.RemovalExpressions.Add(DateExtractor.DateFinder.BannerRegex);
            finder.LoadText(body);

            var foundDate = finder.Execute();

            if (targetAssetType == TargetOutlookAsset.Appointment)
            {
                GenerateAppointment(body, item, finder, foundDate);
            }

            if (targetAssetType == TargetOutlookAsset.Task)
            {
                GenerateTask(body, item, finder, foundDate);
            }
        }

        /// <summary>
        /// Reads item.Subject, item.SentOn and item.Body, so this path needs a real mail item,
        /// unlike GenerateAppointment, which accepts null.
        /// </summary>
        private void GenerateTask(string body, MailItem item, DateExtractor.DateFinder finder, DateTime foundDate)
        {
            TaskItem task = Globals.ThisAddIn.Application.CreateItem(OlItemType.olTaskItem );
            
            // TopHits is saved as a comma-joined text property; GetReScheduleTaskContent splits it
            // on commas later to rebuild the reschedule menu.
            task.UserProperties.Add("ss:FoundDates",OlUserPropertyType.olText).Value = string.Join(",", finder.TopHits.ToArray() );

            task.Subject = item.Subject;
            task.StartDate = DateTime.Now;
            // A found date already in the past is clamped to now. For example, if the found date
            // is two days ago, the due date and the reminder both become the current moment rather
            // than a date already missed.
            task.DueDate = foundDate < DateTime.Now
                ? DateTime.Now 
                : foundDate;

            task.ReminderSet = true;
            task.ReminderTime = foundDate < DateTime.Now ? DateTime.Now : foundDate;

            // Rebuilds a short mail header above the text that was scanned, so the task keeps who
            // sent it, when, to whom and the subject.
            task.Body = string.Format("From: {0}\r\nDate: {1}\r\nTo: {2}\r\nSubject: {3}\r\n\r\n{4}", 
                            item.SenderEmailAddress, item.SentOn, GetRecipientString(item), item.Subject, body); 

            // Embeds the source mail itself as an attachment named "Original Message".
            task.Attachments.Add(item, OlAttachmentType.olEmbeddeditem, 1, "Original Message");
            task.Display(0);
        }

        /// <summary>
        /// Unlike tasks, the start is not clamped, so a past found date gives a past appointment,
        /// with a fixed 60-minute length. A null item means the text came from the clipboard.
        /// </summary>
        private void GenerateAppointment(string body, MailItem item, DateExtractor.DateFinder finder, DateTime foundDate)
        {
            AppointmentItem appointmentItem = Globals.ThisAddIn.Application.CreateItem(OlItemType.olAppointmentItem);

            appointmentItem.UserProperties.Add("ss:FoundDates", OlUserPropertyType.olText).Value = string.Join(",", finder.TopHits.ToArray());
            appointmentItem.Start = foundDate;
            appointmentItem.Duration = 60;  // default scheduled time is 60 minutes

            if (item == null)
            {
                // On the clipboard path the first line becomes the subject; for "Lunch
                // Friday\r\nat noon" the subject is "Lunch Friday" and the whole text is kept as
                // the body.
                var bodyLines = body.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                if (bodyLines.Length > 0)
                {
                    appointmentItem.Subject = bodyLines[0];
                }

                appointmentItem.Body = body;
            }
            else
            {
                appointmentItem.Subject = item.Subject;

                // Same header layout as GenerateTask, so both item kinds show the source mail's
                // details the same way.
                appointmentItem.Body = string.Format("From: {0}\r\nDate: {1}\r\nTo: {2}\r\nSubject: {3}\r\n\r\n{4}",
                                item.SenderEmailAddress, item.SentOn, GetRecipientString(item), item.Subject, body);

                appointmentItem.Attachments.Add(item, OlAttachmentType.olEmbeddeditem, 1, "Original Message");
            }
            


            appointmentItem.Display(false);
        }

        /// <summary>
        /// Office hands over the IRibbonUI here on load; it is kept only so the ribbon can be
        /// invalidated later.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
        }

        /// <summary>
        /// Maps image names used in the ribbon XML to embedded bitmaps; any name not listed returns
        /// null.
        /// </summary>
        public Bitmap LoadImage(string imageName)
        {
            if (imageName == "calendarSmall")
            {
                 return Properties.Resources.CalendarSmall;
            }

            if (imageName == "ss_small")
            {
                return Properties.Resources.ss_small;
            }

            if (imageName == "ss_large")
            {
                return Properties.Resources.ss_large;
            }

            if (imageName == "ss_task_small")
            {
                return Properties.Resources.SSTaskSmall;
            }
            

            return null;
        }

        public void OnReSlickScheduleClick(IRibbonControl control)
        {
            var currentInspector = control.Context as Inspector;

            while (currentInspector != null)
            {
                var appointmentItem = (control.Context as Inspector).CurrentItem as AppointmentItem;

                if (appointmentItem != null)
                {
                    foreach (UserProperty up in appointmentItem.UserProperties)
                    {
                        if (up.Name == "ss:FoundDates")
                        {
                        }
                        
                    }
                }

                break;
            }
        }

        /// <summary>
        /// The tag holds a date string written by GetReScheduleTaskContent, and it is parsed with
        /// the same current culture used to format it. The while-then-break loops act as
        /// single-pass if checks.
        /// </summary>
        public void OnRescheduleTaskAction(IRibbonControl control)
        {
            DateTime scheduledDate;
            var isDateTime = DateTime.TryParse(control.Tag, out scheduledDate);

            while (isDateTime)
            {
                var taskItem = (control.Context as Inspector).CurrentItem as TaskItem;

                while (taskItem != null)
                {
                    taskItem.DueDate = scheduledDate;

                    // was a time also included?
                    if (scheduledDate.Hour > 0 || scheduledDate.Minute > 0 || scheduledDate.Second > 0)
                    {
                        taskItem.ReminderSet = true;
                        taskItem.ReminderTime = scheduledDate;
                    }
                    else
                    {
                        taskItem.ReminderSet = true;

                        // reminder date should be the same day as the due date, but keep the time part
                        taskItem.ReminderTime = new DateTime(scheduledDate.Year, scheduledDate.Month, scheduledDate.Day, 
                                                    taskItem.ReminderTime.Hour, taskItem.ReminderTime.Minute, 0);
                    }

                    break;
                }

                break;
            }
        }

        /// <summary>
        /// Applies the same date-or-date-and-time rule as OnRescheduleTaskAction, but to the
        /// appointment start instead of a reminder.
        /// </summary>
        public void OnRescheduleAppointmentAction(IRibbonControl control)
        {
            DateTime scheduledDate;
            var isDateTime = DateTime.TryParse(control.Tag, out scheduledDate);

            while (isDateTime)
            {
                var currentInspector = control.Context as Inspector;
                var appointmentItem = currentInspector.CurrentItem as AppointmentItem;

                while (appointmentItem != null)
                {   
                    // All three time checks set the start the same way, so any non-midnight time
                    // is used as is. A tag at exactly 00:00:00 is treated as date-only, and the
                    // appointment keeps its current hour and minute on the new day.
                    if (scheduledDate.Hour > 0)
                    {
                        appointmentItem.Start = scheduledDate;
                    }
                    else if (scheduledDate.Minute > 0)
                    {
                        appointmentItem.Start = scheduledDate;
                    }
                    else if (scheduledDate.Second > 0)
                    {
                        appointmentItem.Start = scheduledDate;
                    }
                    else
                    {
                        appointmentItem.Start = new DateTime(scheduledDate.Year, scheduledDate.Month, scheduledDate.Day,
                                                        appointmentItem.Start.Hour, appointmentItem.Start.Minute, 0);
                    }

                    break;
                }

                break;
            }
        }

        /// <summary>
        /// Serves as the getContent callback for the task reschedule menu. It returns an empty
        /// string when the inspector item is not a task or has no "ss:FoundDates" property, and
        /// otherwise returns one menu element per such property.
        /// </summary>
        public string GetReScheduleTaskContent(IRibbonControl control)
        {
            var sb = new StringBuilder();
            var currentTask = (control.Context as Inspector).CurrentItem as TaskItem;

            while (currentTask != null)
            {
                foreach (UserProperty up in currentTask.UserProperties)
                {
                    if (up.Name != "ss:FoundDates")
                    {
                        continue;
                    }

                    var menuItemsAdded = 0;
                    sb.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\" >");
                    var foundDates = up.Value as string;

                    if (!string.IsNullOrEmpty(foundDates))
                    {
                        // Entries that fail to parse map to null and are filtered out. Parsed
                        // values with a time use the "g" format (short date plus short time), and
                        // midnight values use "d" (short date only), so the label and tag carry a
                        // time only when one was found.
                        foundDates.Split(new[] { ',' }).AsEnumerable().Select(d =>
                        {
                            DateTime parsedDate;
                            var isDate = DateTime.TryParse(d, out parsedDate);

                            while (isDate)
                            {
                                if (parsedDate.Hour > 0 || parsedDate.Minute > 0 || parsedDate.Second > 0)
                                {
                                    return parsedDate.ToString("g");
                                }

                                return parsedDate.ToString("d");
                            }

                            return null;
                        }).Where(s => !string.IsNullOrEmpty(s)).ToList().ForEach(dateString =>
                             {
                                 // menuItemsAdded is captured and incremented inside the lambda,
                                 // which gives the ids button0, button1 and so on, and leaves the
                                 // count that the placeholder check below reads.
                                 sb.AppendFormat("<button id=\"button{0}\"" +
                                                 " label=\"{1}\"" +
                                                 " onAction=\"{2}\"" +
                                                 " screentip=\"Reschedule to {1}\"" +
                                                 " tag=\"{1}\"" +
                                                 "/>", menuItemsAdded++, dateString, "OnRescheduleTaskAction");
                             });
                    }

                    // When the property is empty or no entry parses, a single disabled button
                    // keeps the menu from being empty.
                    if (menuItemsAdded == 0)
                    {
                        sb.Append("<button id=\"none\" label=\"No other dates found\" enabled=\"false\"/>");
                    }

                    sb.Append("</menu>");
                }

                break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Mirrors GetReScheduleTaskContent for appointments, differing only in the item type it
        /// reads and the onAction callback it names.
        /// </summary>
        public string GetReScheduleContent(IRibbonControl control)
        {
            var sb = new StringBuilder();
            var currentInspector = control.Context as Inspector;
            var currentAppointment = currentInspector.CurrentItem as AppointmentItem;
            
            while (currentAppointment  != null)
            {
                foreach (UserProperty up in currentAppointment.UserProperties)
                {
                    if (up.Name != "ss:FoundDates")
                    {
                        continue;
                    }

                    var menuItemsAdded = 0;
                    sb.Append("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\" >");
                    var foundDates = up.Value as string;
                
                    if (!string.IsNullOrEmpty(foundDates))
                    {
                        foundDates.Split(new [] { ',' }).AsEnumerable().Select(d =>
                        {
                            DateTime parsedDate;
                            var isDate = DateTime.TryParse(d, out parsedDate);

                            while (isDate)
                            {
                                if (parsedDate.Hour > 0 || parsedDate.Minute>0 || parsedDate.Second > 0)
                                {
                                    return parsedDate.ToString("g");
                                }

                                return parsedDate.ToString("d");
                            }

                            return null;
                        }).Where(s => !string.IsNullOrEmpty(s)).ToList().ForEach(dateString =>
                        {
                            sb.AppendFormat("<button id=\"button{0}\"" +
                                            " label=\"{1}\"" +
                                            " onAction=\"{2}\"" +
                                            " screentip=\"Reschedule to {1}\"" +
                                            " tag=\"{1}\"" +
                                            "/>", menuItemsAdded++,  dateString, "OnRescheduleAppointmentAction");
                        });
                    }

                    if (menuItemsAdded==0)
                    {
                        sb.Append("<button id=\"none\" label=\"No other dates found\" enabled=\"false\"/>");
                    }

                    sb.Append("</menu>");
                }

                break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Picks the text source from the control's context: none (clipboard), a Selection, an
        /// Inspector or an Explorer. Each while-then-break block runs at most once.
        /// </summary>
        private void ScheduleIt(IRibbonControl control, TargetOutlookAsset asset)
        {
            while (control == null)
            {
                // The clipboard path always builds an appointment from plain text with no source
                // mail, whatever asset was requested.
                while (Clipboard.ContainsText(TextDataFormat.Text))
                {
                    ExecuteSlickScheduling(Clipboard.GetText(TextDataFormat.Text), null, TargetOutlookAsset.Appointment );
                    break;
                }

                break;
            }

            while (control != null && control.Context is Selection  )
            {
                var selection = control.Context as Selection;

                // COM collections are 1-based, so this takes only the first selected item, and
                // only when it is a mail.
                var item = selection[1] as MailItem;
                if (item != null)
                {
                    ExecuteSlickScheduling(item.Body, item, asset );
                }

                break;
            }
            while (control != null && control.Context is Inspector)
            {
                var currentInspector = control.Context as Inspector;
                var mailItem = currentInspector.CurrentItem as MailItem;
                
                if (mailItem != null)
                {
                    var document = currentInspector.WordEditor as Microsoft.Office.Interop.Word.Document;
                    // A Word selection longer than two characters is scheduled on its own; shorter
                    // selections fall back to the whole mail body.
                    if (document.Application.Selection.Text.Length > 2)
                    {
                        ExecuteSlickScheduling(document.Application.Selection.Text, mailItem, asset);
                    }
                    else
                    {
                        ExecuteSlickScheduling(mailItem.Body, mailItem, asset);
                    }
                }
                
                break;
            }
            while (control != null && control.Context is Explorer)
            {
                var explorer = control.Context as Explorer;
                var itemExecuted = false;

                // itemExecuted stays false when no mail is selected, and the prompt below is shown
                // instead.
                while (explorer.Selection.Count > 0)
                {
                    // Non-mail items in the selection are skipped, and every selected mail opens
                    // its own new appointment or task window.
                    foreach (MailItem mailItem in explorer.Selection.OfType<MailItem>())
                    {
                        ExecuteSlickScheduling(mailItem.Body, mailItem, asset);
                        itemExecuted = true;
                    }

                    break;
                }

                if (!itemExecuted)
                {
                    MessageBox.Show("Select one or more mail items before trying to SlickSchedule.", "SlickSchedule",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                break;
            }
        }

        /// <summary>
        /// Office re-queries this after each Invalidate triggered by OnClipboardUpdated, so the
        /// clipboard button is enabled only while the clipboard holds text.
        /// </summary>
        public bool OnGetFromClipboardEnabled(IRibbonControl control)
        {
            return Clipboard.ContainsText(TextDataFormat.Text);
        }

        public void OnSlickScheduleClipboardClick(IRibbonControl control)
        {
            ScheduleIt(null, TargetOutlookAsset.Appointment);
        }

        public void OnSlickScheduleTaskClick(IRibbonControl control)
        {
            ScheduleIt(control, TargetOutlookAsset.Task);
        }

        public void OnSlickScheduleClick(IRibbonControl control)
        {
            ScheduleIt(control, TargetOutlookAsset.Appointment);
        }

        public void OnClearClipboard(IRibbonControl control)
        {
            Clipboard.Clear();
        }

        private void OnClipboardUpdated(object sender, EventArgs e)
        {
            if (ribbon != null)
            {
                ribbon.Invalidate();
            }
        }

        /// <summary>
        /// Matches the requested name against the assembly's manifest resources ignoring case,
        /// reads the first match in full, and returns null when nothing matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            var asm = Assembly.GetExecutingAssembly();
            var resourceNames = asm.GetManifestResourceNames();
            
            for (var i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }

                using (var resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                {
                    return resourceReader.ReadToEnd();
                }
            }

            return null;
        }

        /// <summary>
        /// Subclasses AxHost only to reach its protected static helpers that convert between a
        /// System.Drawing.Image and an OLE IPictureDisp. The private constructor keeps the class
        /// used through its static methods alone.
        /// </summary>
        internal class AxHostConverter : AxHost
        {
            private AxHostConverter() : base(string.Empty) { }

            public static stdole.IPictureDisp ImageToPictureDisp(Image image)
            {
                return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
            }

            public static Image PictureDispToImage(stdole.IPictureDisp pictureDisp)
            {
                return GetPictureFromIPicture(pictureDisp);
            }
        }
    }
}
