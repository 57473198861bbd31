// Stand-in declarations of the Outlook object model (Microsoft.Office.Interop.Outlook), compiled
// into the add-in assembly the way embedded interop types are. Only the members the add-in calls
// are declared; the host (stubs/OutlookHost, or a real Outlook) supplies the objects.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
  public enum OlItemType { olMailItem = 0, olAppointmentItem = 1, olTaskItem = 3 }
  public enum OlDefaultFolders { olFolderCalendar = 9 }
  public enum OlUserPropertyType { olText = 1 }
  public enum OlAttachmentType { olEmbeddeditem = 5 }

  public delegate void ApplicationEvents_11_QuitEventHandler();
  public delegate void ApplicationEvents_11_OptionsPagesAddEventHandler(PropertyPages Pages);
  public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
  public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
  public delegate void InspectorEvents_10_CloseEventHandler();
  public delegate void ItemsEvents_ItemAddEventHandler(object Item);
  public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
  public delegate void ItemsEvents_ItemRemoveEventHandler();

  public interface _Application
  {
    Explorers Explorers { get; }
    Inspectors Inspectors { get; }
    NameSpace Session { get; }
    dynamic CreateItem(OlItemType ItemType);
    dynamic ActiveWindow();
  }

  public interface ApplicationEvents_11_Event
  {
    event ApplicationEvents_11_QuitEventHandler Quit;
    event ApplicationEvents_11_OptionsPagesAddEventHandler OptionsPagesAdd;
  }

  public interface Application : _Application, ApplicationEvents_11_Event { }

  public interface NameSpace
  {
    Accounts Accounts { get; }
    Recipient CreateRecipient(string RecipientName);
    MAPIFolder GetSharedDefaultFolder(Recipient Recipient, OlDefaultFolders FolderType);
  }

  public interface Accounts : IEnumerable { }

  public interface Account
  {
    string DisplayName { get; }
  }

  public interface Recipients : IEnumerable { }

  public interface Recipient
  {
    string Name { get; }
  }

  public interface MAPIFolder
  {
    string Name { get; }
    Items Items { get; }
  }

  public interface _Items : IEnumerable
  {
    bool IncludeRecurrences { get; set; }
    void Sort(string Property, object Descending = null);
    Items Restrict(string Filter);
  }

  public interface ItemsEvents_Event
  {
    event ItemsEvents_ItemAddEventHandler ItemAdd;
    event ItemsEvents_ItemChangeEventHandler ItemChange;
    event ItemsEvents_ItemRemoveEventHandler ItemRemove;
  }

  public interface Items : _Items, ItemsEvents_Event { }

  public interface Explorer : ExplorerEvents_10_Event
  {
    Selection Selection { get; }
  }

  public interface Explorers : IEnumerable
  {
    event ExplorersEvents_NewExplorerEventHandler NewExplorer;
  }

  public interface InspectorEvents_10_Event
  {
    event InspectorEvents_10_CloseEventHandler Close;
  }

  public interface Inspector : InspectorEvents_10_Event
  {
    object CurrentItem { get; }
    dynamic WordEditor { get; }
  }

  public interface Inspectors : IEnumerable
  {
    event InspectorsEvents_NewInspectorEventHandler NewInspector;
  }

  public interface Selection : IEnumerable
  {
    int Count { get; }
    dynamic this[object Index] { get; }
  }

  public interface MailItem
  {
    /// <summary>
    /// Subject and Body are read-only in this stub, while Outlook's MailItem also lets them be set.
    /// </summary>
    string Subject { get; }
    string Body { get; }
    string SenderEmailAddress { get; }
    DateTime SentOn { get; }
    Recipients Recipients { get; }
  }

  public interface AppointmentItem
  {
    string Subject { get; set; }
    string Body { get; set; }
    /// <summary>
    /// Location and End are read-only here, whereas Outlook's AppointmentItem lets both be set.
    /// </summary>
    string Location { get; }
    DateTime Start { get; set; }
    DateTime End { get; }
    DateTime StartUTC { get; }
    DateTime EndUTC { get; }
    int Duration { get; set; }
    bool IsRecurring { get; }
    string GlobalAppointmentID { get; }
    UserProperties UserProperties { get; }
    Attachments Attachments { get; }
    void Display(object Modal = null);
  }

  public interface TaskItem
  {
    string Subject { get; set; }
    string Body { get; set; }
    DateTime StartDate { get; set; }
    DateTime DueDate { get; set; }
    bool ReminderSet { get; set; }
    DateTime ReminderTime { get; set; }
    UserProperties UserProperties { get; }
    Attachments Attachments { get; }
    void Display(object Modal = null);
  }

  public interface UserProperties : IEnumerable
  {
    UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null);
  }

  public interface UserProperty
  {
    string Name { get; }
    object Value { get; set; }
  }

  public interface Attachments : IEnumerable
  {
    Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null);
  }

  public interface Attachment
  {
    string DisplayName { get; }
  }

  public interface PropertyPages
  {
    void Add(object Page, string Title);
  }

  public interface PropertyPage
  {
    bool Dirty { get; }
    void Apply();
    void GetPageInfo(ref string HelpFile, ref int HelpContext);
  }

  public interface PropertyPageSite
  {
    void OnStatusChange();
  }
}
