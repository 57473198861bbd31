/*
 * Turns a piece of text into a new Outlook appointment or task. ExecuteScheduling runs a
 * DateFinder over the text and uses the DateTime from Execute as the item's date. It then hands
 * the finder to CreateAppointment or CreateTask, which save its TopHits in the ss:FoundDates user
 * property for the ribbon's reschedule menus. When a source mail is given, its sender, sent time,
 * recipients and subject head the new body and the mail is attached. This code displays each new
 * item but never saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DateExtractor;
using Jalvefen.SlickSchedule.Common.Outlook;
using Microsoft.Office.Interop.Outlook;

namespace Jalvefen.Outlook.Modules.SlickSchedule.Service
{
    /// <summary>
    /// Provides Slick Schedule services
    /// </summary>
    public class SlickScheduleService : ISlickScheduleService
    {
        private IOutlookAdapter outlookAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="SlickScheduleService"/> class.
        /// </summary>
        /// <param name="outlookAdapter">The outlook adapter.</param>
        public SlickScheduleService(IOutlookAdapter outlookAdapter)
        {
            if (outlookAdapter == null)
            {
                throw new ArgumentNullException("outlookAdapter");
            }

            this.outlookAdapter = outlookAdapter;
        }

        /// <summary>
        /// Executes the slick schedule.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <param name="item">The mail item, or null.</param>
        /// <param name="targetAssetType">Type of the target asset.</param>
        public void ExecuteScheduling(string body, MailItem item, TargetOutlookAsset targetAssetType)
        {
           // A fresh finder is built on every call and seeded with the current year, so no hits
           // carry over between messages.
           DateFinder df = new DateFinder(DateTime.Now.Year);

           df.RemovalExpressions.Add(DateExtractor.DateFinder.EmailHeaderRegex);
           df.RemovalExpressions.Add(DateExtractor.DateFinder.BannerRegex);
           df.LoadText(body);

           // This value becomes the appointment start or the task due date. The finder itself is
           // passed on so that its TopHits can be stored with the item.
           var topDate = df.Execute();

           switch (targetAssetType)
            {
                case TargetOutlookAsset.Appointment:
                    CreateAppointment(body, item, df, topDate);
                    break;
                case TargetOutlookAsset.Task:
                    CreateTask(body, item, df, topDate);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Joins recipient display names with bare commas. For example, recipients named Sales and
        /// Support give "Sales,Support", and no recipients give an empty string.
        /// </summary>
        private string GetTo(dynamic mailItem)
        {
            List<string> recips = new List<string>();

            foreach (Recipient recipient in mailItem.Recipients)
            {
                recips.Add(recipient.Name);
            }


            return string.Join(",", recips.ToArray());
        }

        private void CreateAppointment(string body, MailItem mailItem, DateFinder dateFinder, DateTime topDate)
        {
            AppointmentItem newApt = outlookAdapter.Application.CreateItem(OlItemType.olAppointmentItem);

            // The ribbon provider later splits this value on commas and re-parses each part with
            // DateTime.TryParse. Each hit's string form must therefore contain no comma and must
            // parse under the current culture.
            newApt.UserProperties.Add("ss:FoundDates", OlUserPropertyType.olText).Value =
                string.Join(",", dateFinder.TopHits.ToArray());
            newApt.Start = topDate;
            // Duration is in minutes, so the appointment lasts one hour from the found start.
            newApt.Duration = 60;

            if (mailItem == null)
            {

                // Without a source mail, as on the clipboard path, the subject is the text up to
                // the first Environment.NewLine. For example, lines "Call supplier" and "about the
                // order" give the subject "Call supplier", while the body keeps all of the text.
                string[] lines = body.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                if (lines.Length > 0)
                {
                    newApt.Subject = lines[0];
                }
                newApt.Body = body;
            }
            else
            {
                newApt.Subject = mailItem.Subject;
                // The header block lists sender address, sent time, recipient names and subject.
                // The scanned text follows, and it may be only the user's selection.
                newApt.Body = string.Format("From: {0}\r\nDate: {1}\r\nTo: {2}\r\nSubject: {3}\r\n\r\n{4}",
                                              mailItem.SenderEmailAddress,
                                              mailItem.SentOn,
                                              GetTo(mailItem),
                                              mailItem.Subject,
                                              body);

                // Attaches the source mail as an embedded item at position 1, named Original
                // Message.
                newApt.Attachments.Add(mailItem, OlAttachmentType.olEmbeddeditem, 1, "Original Message");
            }


            newApt.Display();
        }

        private void CreateTask(string body, MailItem mailItem, DateFinder dateFinder, DateTime topDate)
        {
            TaskItem newTask = outlookAdapter.Application.CreateItem(OlItemType.olTaskItem);

            newTask.UserProperties.Add("ss:FoundDates", OlUserPropertyType.olText).Value =
                string.Join(",", dateFinder.TopHits.ToArray());
            // Without a source mail, as on the clipboard path, the subject is the first line of the
            // text, as for an appointment.
            newTask.Subject = mailItem == null ? body.Split(new string[] { Environment.NewLine }, StringSplitOptions.None)[0] : mailItem.Subject;
            newTask.StartDate = DateTime.Now;
            // Due date and reminder are clamped to the present. A top date three days past yields
            // DateTime.Now for both, while a future one is used as is.
            newTask.DueDate = (topDate < DateTime.Now) ? DateTime.Now : topDate;
            newTask.ReminderSet = true;
            newTask.ReminderTime = (topDate < DateTime.Now) ? DateTime.Now : topDate;
            if (mailItem == null)
            {
                newTask.Body = body;
            }
            else
            {
                newTask.Body = string.Format("From: {0}\r\nDate: {1}\r\nTo: {2}\r\nSubject: {3}\r\n\r\n{4}",
                                              mailItem.SenderEmailAddress,
                                              mailItem.SentOn,
                                              GetTo(mailItem),
                                              mailItem.Subject,
                                              body);

                newTask.Attachments.Add(mailItem, OlAttachmentType.olEmbeddeditem, 1, "Original Message");
            }

            newTask.Display();


        }
    }
}
