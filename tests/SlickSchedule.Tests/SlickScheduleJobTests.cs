/*
 * Tests drive the scheduling modules end to end against an in-memory Outlook, with no real Outlook
 * running. The constructor builds one Unity container, binds the adapter to the fake application
 * and adds one mail to the store. Each test then fires ribbon callbacks by ribbon id and control
 * id, passing an explorer or inspector as context, and reads back the item that the click added.
 * The mail body offers two dates, which the appointment, found-dates and reschedule checks rely
 * on.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Common.Ribbons;
using Jalvefen.Outlook.Modules.SlickSchedule;
using Jalvefen.Outlook.Modules.SlickSchedule.Service;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Unity;
using OutlookHost;
using Xunit;

namespace SlickSchedule.Tests
{
    /// <summary>The in-memory Outlook with the modules joined as the bootstrapper joins them.</summary>
    public class SlickScheduleJobTests
    {
        /// <summary>
        /// Ribbon id for the explorer callbacks, and also the key read from the ribbon host's
        /// invalidation counts.
        /// </summary>
        private const string Explorer = "Microsoft.Outlook.Explorer";
        private readonly OutlookApplication outlook = new OutlookApplication("me@example.com");
        private readonly RibbonHost ribbon;
        private readonly ISlickScheduleService service;
        /// <summary>
        /// The first date in the body, March 3 at 2:30 PM, is the one expected as the appointment
        /// start; the second, March 5 at 10:00 AM, is the target of the reschedule test.
        /// </summary>
        private readonly HostMail mail = new HostMail("Project review", "Hello,\r\nLet us meet on March 3, 2027 at 2:30 PM, or else on March 5, 2027 at 10:00 AM.",
            "anna@example.com", new DateTime(2027, 3, 1, 9, 15, 0), new[] { "Me", "Sales" });

        public SlickScheduleJobTests()
        {
            // Both modules register into this container before anything is resolved, and the
            // adapter is bound to the fake application before the ribbon host and service are
            // taken from the container.
            var container = new UnityContainer();
            new CommonModule(container).Initialize();
            new SlickScheduleModule(container).Initialize();
            container.Resolve<IOutlookAdapter>().Initialize(outlook);
            ribbon = new RibbonHost(container.Resolve<IRibbonService>());
            service = container.Resolve<ISlickScheduleService>();
            outlook.Items.Add(mail);
        }

        /// <summary>
        /// Returns the last item of type T in the store, so a click that adds nothing yields an
        /// older item, or throws from Last when no item of that type exists.
        /// </summary>
        private T Click<T>(string ribbonId, string controlId, object context)
        {
            ribbon.Call(ribbonId, controlId, "onAction", context);
            return outlook.Items.OfType<T>().Last();
        }

        private object SelectMail()
        {
            // The explorer comes back as a COM-style proxy, so the selection is set on its
            // unwrapped target.
            var explorer = outlook.HostExplorers.List[0];
            ((HostExplorer)ComProxy.Target(explorer)).Selection = new HostSelection(new[] { mail });
            return explorer;
        }

        [Fact]
        public void SelectedMailBecomesAppointmentAtItsMeetingTimeThroughRibbonService()
        {
            var appointment = Click<HostAppointment>(Explorer, "SlickScheduleExplorerButton", SelectMail());

            // 2:30 PM on March 3 becomes 14:30, and the appointment lasts one hour.
            Assert.Equal(new DateTime(2027, 3, 3, 14, 30, 0), appointment.Start);
            Assert.Equal(appointment.Start.AddHours(1), appointment.End);
            Assert.Equal("Project review", appointment.Subject);
            Assert.StartsWith("From: anna@example.com\r\nDate: " + mail.SentOn + "\r\nTo: Me,Sales\r\nSubject: Project review\r\n\r\nHello,", appointment.Body);
            Assert.Equal("Original Message", appointment.Attachments.Cast<Attachment>().Single().DisplayName);
            // Found dates are kept as one comma-separated user property, so two dates in the mail
            // give two parts.
            var foundDates = (string)appointment.UserProperties.Cast<UserProperty>().Single(p => p.Name == "ss:FoundDates").Value;
            Assert.Equal(2, foundDates.Split(',').Length);
            // The newest inspector shows the new appointment, which means it was opened for the
            // user.
            Assert.Same(appointment, outlook.HostInspectors.List.Last().CurrentItem);

            // An appointment selected beside the mail is skipped, and the mail is still scheduled.
            var explorer = SelectMail();
            ((HostExplorer)ComProxy.Target(explorer)).Selection = new HostSelection(new object[] { appointment, mail });
            // A different appointment comes back, so the selected appointment was not reused as
            // the result.
            Assert.NotSame(appointment, Click<HostAppointment>(Explorer, "SlickScheduleExplorerButton", explorer));
        }

        [Fact]
        public void SelectedTextOfOpenMailBecomesTaskWithPastDateClampedToNow()
        {
            var inspector = outlook.HostInspectors.Open(mail);
            // The selected text holds a date in 2020, and the due date and reminder are expected
            // within the last minute before the assertion.
            inspector.Document.Text = "The report was due on January 5, 2020 at 10:00 AM.";

            var task = Click<HostTask>("Microsoft.Outlook.Mail.Read", "SlickScheduleMailTaskButton", inspector);

            Assert.InRange(task.DueDate, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.True(task.ReminderSet);
            Assert.InRange(task.ReminderTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
            // The body ends with a blank line followed by the selected text.
            Assert.EndsWith("\r\n\r\n" + inspector.Document.Text, task.Body);
            Assert.Equal("Original Message", task.Attachments.Cast<Attachment>().Single().DisplayName);
        }

        [Fact]
        public void ClipboardTextWithoutDateBecomesAppointmentNamedByItsFirstLineStartingNow()
        {
            Clipboard.Clear();
            // With an empty clipboard the button reports itself disabled.
            Assert.False((bool)ribbon.Call(Explorer, "SlickScheduleClipboardButton", "getEnabled", SelectMail()));

            Clipboard.SetText("Call supplier" + Environment.NewLine + "about the order");
            // Polls up to 40 times at 100 ms, about four seconds, for the clipboard change to
            // invalidate the explorer ribbon.
            for (var i = 0; i < 40 && ribbon.Invalidations[Explorer] == 0; i++)
            {
                Thread.Sleep(100);
            }
            Assert.NotEqual(0, ribbon.Invalidations[Explorer]);
            Assert.True((bool)ribbon.Call(Explorer, "SlickScheduleClipboardButton", "getEnabled", SelectMail()));
            var appointment = Click<HostAppointment>(Explorer, "SlickScheduleClipboardButton", SelectMail());

            Assert.Equal("Call supplier", appointment.Subject);
            // The text holds no date, so the start falls within the last minute before the
            // assertion.
            Assert.InRange(appointment.Start, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Empty(appointment.Attachments);

            // A task from text with no source mail is named by the first line as well.
            service.ExecuteScheduling(Clipboard.GetText(), null, TargetOutlookAsset.Task);
            var task = outlook.Items.OfType<HostTask>().Last();
            Assert.Equal("Call supplier", task.Subject);
            Assert.Equal(Clipboard.GetText(), task.Body);
        }

        [Fact]
        public void RescheduleMenuListsFoundDatesAndMovesAppointmentStartAndTaskDueDate()
        {
            var appointment = Click<HostAppointment>(Explorer, "SlickScheduleExplorerButton", SelectMail());
            var inspector = outlook.HostInspectors.Open(appointment);
            var menu = (string)ribbon.Call("Microsoft.Outlook.Appointment", "ReScheduleAppointmentMenu", "getContent", inspector);
            Assert.Contains(new DateTime(2027, 3, 5, 10, 0, 0).ToString("g"), menu);
            // The menu's button order is not fixed, so the test picks whichever button's label
            // shows March 5, else the other one.
            var later = menu.Contains("button0\" label=\"" + new DateTime(2027, 3, 5, 10, 0, 0).ToString("g")) ? "button0" : "button1";
            ribbon.Call("Microsoft.Outlook.Appointment", later, "onAction", inspector);
            Assert.Equal(new DateTime(2027, 3, 5, 10, 0, 0), appointment.Start);

            var task = Click<HostTask>(Explorer, "SlickScheduleExplorerTaskButton", SelectMail());
            inspector = outlook.HostInspectors.Open(task);
            // The task menu is built before its button is clicked, as with the appointment menu.
            ribbon.Call("Microsoft.Outlook.Task", "ReScheduleTaskMenu", "getContent", inspector);
            ribbon.Call("Microsoft.Outlook.Task", later, "onAction", inspector);
            Assert.Equal(new DateTime(2027, 3, 5, 10, 0, 0), task.DueDate);
            // The reminder moves together with the due date.
            Assert.Equal(task.DueDate, task.ReminderTime);
        }
    }
}
