// Part of the Outlook host stand-in: an in-memory Outlook object model. One account whose default
// calendar holds the appointments of a mailbox file, the mails of that file, one explorer and the
// inspectors opened on items; each item's Display() prints it and opens an inspector on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;

namespace OutlookHost
{
  /// <summary>
  /// Load builds the model from a mailbox XML file: each mail element becomes a HostMail and every
  /// other element a HostAppointment, numbered in Items, and each appointment also goes into the
  /// calendar folder. The host reaches the add-in's handlers through the Raise methods and the
  /// Explorers, Inspectors and Items events. Display on an appointment or task prints it through
  /// OutlookApplication.Display, which adds a new item to Items and opens or reuses an inspector on
  /// it.
  /// </summary>
  public class OutlookApplication : Application
  {
    /// <summary>Every item the host knows, numbered from 1 in the host's commands.</summary>
    public readonly List<object> Items = new List<object>();
    public readonly HostSession HostSession;
    public readonly HostExplorers HostExplorers = new HostExplorers();
    public readonly HostInspectors HostInspectors = new HostInspectors();

    public OutlookApplication(string account)
    {
      HostSession = new HostSession(account);
      HostExplorers.Open(new HostSelection());
    }

    /// <summary>Reads a mailbox file: &lt;mailbox account=".."&gt; with &lt;mail subject from sent to&gt;body&lt;/mail&gt;
    /// and &lt;appointment subject start minutes location&gt;body&lt;/appointment&gt;.</summary>
    public static OutlookApplication Load(string mailboxFile)
    {
      var mailbox = XDocument.Load(mailboxFile).Root;
      var outlook = new OutlookApplication((string)mailbox.Attribute("account"));
      foreach (var element in mailbox.Elements())
      {
        if (element.Name == "mail")
        {
          outlook.Items.Add(new HostMail((string)element.Attribute("subject"), element.Value, (string)element.Attribute("from"),
            (DateTime)element.Attribute("sent"), ((string)element.Attribute("to") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)));
        }
        else
        {
          var appointment = new HostAppointment(outlook) { Subject = (string)element.Attribute("subject"), Body = element.Value,
            Start = (DateTime)element.Attribute("start"), Duration = (int?)element.Attribute("minutes") ?? 60, Location = (string)element.Attribute("location") };
          outlook.Items.Add(appointment);
          outlook.Calendar.Add(appointment);
        }
      }
      return outlook;
    }

    public HostItems Calendar => HostSession.Calendar.HostItems;
    public Explorers Explorers => HostExplorers;
    public Inspectors Inspectors => HostInspectors;
    public NameSpace Session => HostSession;

    public dynamic CreateItem(OlItemType ItemType)
    {
      // Any item type other than appointment or task gives a mail here, unlike Outlook, which
      // creates the kind asked for.
      return ItemType == OlItemType.olAppointmentItem ? new HostAppointment(this)
        : ItemType == OlItemType.olTaskItem ? (object)new HostTask(this) : new HostMail("", "", "", DateTime.Now, new string[0]);
    }

    public dynamic ActiveWindow()
    {
      // Always the first explorer, or null if none is open, even while an inspector is open;
      // Outlook gives the topmost window.
      return HostExplorers.List.FirstOrDefault();
    }

    public event ApplicationEvents_11_QuitEventHandler Quit;
    public event ApplicationEvents_11_OptionsPagesAddEventHandler OptionsPagesAdd;

    public void RaiseQuit()
    {
      Quit?.Invoke();
    }

    public void RaiseOptionsPagesAdd(PropertyPages pages)
    {
      OptionsPagesAdd?.Invoke(pages);
    }

    /// <summary>Prints an item and opens an inspector on it, as Outlook's Display does.</summary>
    internal void Display(object item, string subject, string dates, string body, UserProperties properties, Attachments attachments)
    {
      if (!Items.Contains(item))
      {
        Items.Add(item);
      }
      Console.WriteLine("{0} {1}: {2}", item.GetType().Name.Substring(4), Items.IndexOf(item) + 1, subject);
      Console.WriteLine("  " + dates);
      foreach (UserProperty property in properties)
      {
        Console.WriteLine("  {0}: {1}", property.Name, property.Value);
      }
      foreach (Attachment attachment in attachments)
      {
        Console.WriteLine("  Attachment: " + attachment.DisplayName);
      }
      Console.WriteLine("  " + (body ?? "").Replace("\n", "\n  "));
      HostInspectors.Open(item);
    }
  }

  public class HostSession : NameSpace
  {
    private readonly string account;
    public readonly HostFolder Calendar = new HostFolder("Calendar");

    public HostSession(string account)
    {
      this.account = account;
    }

    /// <summary>Accounts beside the mailbox's own, as a POP mailbox, with no shared calendar.</summary>
    public readonly List<string> OtherAccounts = new List<string>();

    public Accounts Accounts => new HostList(new[] { account }.Concat(OtherAccounts).Select(a => new HostRecipient(a)));

    public Recipient CreateRecipient(string RecipientName)
    {
      return new HostRecipient(RecipientName);
    }

    public MAPIFolder GetSharedDefaultFolder(Recipient Recipient, OlDefaultFolders FolderType)
    {
      if (Recipient.Name != account || FolderType != OlDefaultFolders.olFolderCalendar)
      {
        // Any other recipient or folder type throws here, where Outlook opens another user's
        // shared folder if access allows.
        throw new ArgumentException("No such folder: " + Recipient.Name);
      }
      return Calendar;
    }
  }

  /// <summary>A collection of Outlook objects.</summary>
  public class HostList : Accounts, Recipients, Attachments, UserProperties
  {
    public readonly List<object> List = new List<object>();

    public HostList(IEnumerable<object> items = null)
    {
      List.AddRange(items ?? new object[0]);
    }

    public IEnumerator GetEnumerator()
    {
      return List.ToList().GetEnumerator();
    }

    public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
    {
      var attachment = new HostAttachment { DisplayName = (string)DisplayName ?? ((dynamic)Source).Subject };
      List.Insert(Math.Min(List.Count, Math.Max(0, ((int?)Position ?? 1) - 1)), attachment);
      return attachment;
    }

    public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
    {
      var property = new HostUserProperty { Name = Name };
      List.Add(property);
      return property;
    }
  }

  public class HostRecipient : Recipient, Account
  {
    public HostRecipient(string name)
    {
      Name = name;
    }

    public string Name { get; }
    public string DisplayName => Name;
  }

  public class HostAttachment : Attachment
  {
    public string DisplayName { get; set; }
  }

  public class HostUserProperty : UserProperty
  {
    public string Name { get; set; }
    public object Value { get; set; }
  }

  public class HostFolder : MAPIFolder
  {
    public readonly HostItems HostItems = new HostItems();

    public HostFolder(string name)
    {
      Name = name;
    }

    public string Name { get; }
    /// <summary>
    /// The same collection comes back on every call, so a Sort or IncludeRecurrences set on it
    /// stays; Outlook returns a new Items object each time.
    /// </summary>
    public Items Items => HostItems;
  }

  public class HostItems : Items
  {
    public readonly List<object> List = new List<object>();
    private static readonly Regex Condition = new Regex(@"\[(\w+)\]\s*(>=|<=|<>|=|>|<)\s*'([^']*)'");

    public bool IncludeRecurrences { get; set; }

    public IEnumerator GetEnumerator()
    {
      return List.ToList().GetEnumerator();
    }

    public void Sort(string Property, object Descending = null)
    {
      var sorted = List.OrderBy(item => Value(item, Property.Trim('[', ']'))).ToList();
      if (Descending as bool? == true)
      {
        sorted.Reverse();
      }
      List.Clear();
      List.AddRange(sorted);
    }

    /// <summary>The items meeting every "[Property] op 'value'" condition joined by AND.</summary>
    public Items Restrict(string Filter)
    {
      var restricted = new HostItems { IncludeRecurrences = IncludeRecurrences };
      // Only conditions joined by AND are parsed; Outlook's Restrict also takes OR, NOT and DASL
      // filters.
      var conditions = Regex.Split(Filter, @"\s+AND\s+", RegexOptions.IgnoreCase).Select(part => Condition.Match(part)).ToList();
      if (conditions.Any(c => !c.Success))
      {
        throw new ArgumentException("Cannot parse the filter " + Filter);
      }
      restricted.List.AddRange(List.Where(item => conditions.All(c => Meets(Value(item, c.Groups[1].Value), c.Groups[2].Value, c.Groups[3].Value))));
      return restricted;
    }

    private static IComparable Value(object item, string property)
    {
      return (IComparable)item.GetType().GetProperty(property).GetValue(item);
    }

    private static bool Meets(IComparable value, string op, string text)
    {
      var comparison = value.CompareTo(value is DateTime ? DateTime.Parse(text, CultureInfo.CurrentCulture) : (object)text);
      switch (op)
      {
        case ">=": return comparison >= 0;
        case "<=": return comparison <= 0;
        case ">": return comparison > 0;
        case "<": return comparison < 0;
        case "<>": return comparison != 0;
        default: return comparison == 0;
      }
    }

    public event ItemsEvents_ItemAddEventHandler ItemAdd;
    public event ItemsEvents_ItemChangeEventHandler ItemChange;
    public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

    /// <summary>
    /// Takes an existing item and returns nothing, unlike Outlook's Items.Add, which creates and
    /// returns a new item of a given type.
    /// </summary>
    public void Add(object item)
    {
      List.Add(item);
      ItemAdd?.Invoke(item);
    }

    public void Change(object item)
    {
      ItemChange?.Invoke(item);
    }

    /// <summary>
    /// Removes by item, where Outlook's Items.Remove takes a 1-based index.
    /// </summary>
    public void Remove(object item)
    {
      List.Remove(item);
      ItemRemove?.Invoke();
    }
  }

  public class HostMail : MailItem
  {
    public HostMail(string subject, string body, string sender, DateTime sentOn, IEnumerable<string> to)
    {
      Subject = subject;
      Body = body;
      SenderEmailAddress = sender;
      SentOn = sentOn;
      Recipients = new HostList(to.Select(name => new HostRecipient(name.Trim())));
    }

    public string Subject { get; }
    public string Body { get; }
    public string SenderEmailAddress { get; }
    public DateTime SentOn { get; }
    public Recipients Recipients { get; }
  }

  public class HostAppointment : AppointmentItem
  {
    private readonly OutlookApplication outlook;

    public HostAppointment(OutlookApplication outlook)
    {
      this.outlook = outlook;
      GlobalAppointmentID = Guid.NewGuid().ToString("N");
    }

    public string Subject { get; set; }
    public string Body { get; set; }
    public string Location { get; set; }
    /// <summary>Moving the start keeps the length, as in Outlook.</summary>
    public DateTime Start { get; set; }
    private TimeSpan length;
    public DateTime End { get => Start + length; set => length = value - Start; }
    public DateTime StartUTC => Start.ToUniversalTime();
    public DateTime EndUTC => End.ToUniversalTime();
    public int Duration { get => (int)length.TotalMinutes; set => length = TimeSpan.FromMinutes(value); }
    /// <summary>
    /// Never true here, unlike Outlook for a recurring appointment, and IncludeRecurrences expands
    /// nothing.
    /// </summary>
    public bool IsRecurring => false;
    public string GlobalAppointmentID { get; }
    public UserProperties UserProperties { get; } = new HostList();
    public Attachments Attachments { get; } = new HostList();

    public void Display(object Modal = null)
    {
      outlook.Display(this, Subject, "Start: " + Start + ", End: " + End, Body, UserProperties, Attachments);
    }
  }

  public class HostTask : TaskItem
  {
    private readonly OutlookApplication outlook;

    public HostTask(OutlookApplication outlook)
    {
      this.outlook = outlook;
    }

    public string Subject { get; set; }
    public string Body { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime DueDate { get; set; }
    public bool ReminderSet { get; set; }
    public DateTime ReminderTime { get; set; }
    public UserProperties UserProperties { get; } = new HostList();
    public Attachments Attachments { get; } = new HostList();

    public void Display(object Modal = null)
    {
      outlook.Display(this, Subject, "Due: " + DueDate + (ReminderSet ? ", Reminder: " + ReminderTime : ""), Body, UserProperties, Attachments);
    }
  }

  public class HostSelection : HostList, Selection
  {
    public HostSelection(IEnumerable<object> items = null) : base(items)
    {
    }

    public int Count => List.Count;
    public dynamic this[object Index] => List[(int)Index - 1];
  }

  /// <summary>The explorer behind the Explorer proxy the add-in sees.</summary>
  public class HostExplorer
  {
    public Selection Selection { get; set; }
  }

  public class HostExplorers : Explorers
  {
    public readonly List<object> List = new List<object>();

    public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

    public IEnumerator GetEnumerator()
    {
      return List.ToList().GetEnumerator();
    }

    public object Open(Selection selection)
    {
      var explorer = ComProxy.Create(new HostExplorer { Selection = selection }, typeof(Explorer));
      List.Add(explorer);
      NewExplorer?.Invoke((Explorer)explorer);
      return explorer;
    }
  }

  public class HostInspector : Inspector
  {
    public HostInspector(object item)
    {
      CurrentItem = item;
    }

    public object CurrentItem { get; }
    /// <summary>The mail editor; its Selection.Text is the text the user selected.</summary>
    public HostDocument Document { get; } = new HostDocument();
    public dynamic WordEditor => Document;
    public event InspectorEvents_10_CloseEventHandler Close;

    public void CloseWindow()
    {
      Close?.Invoke();
    }
  }

  public class HostDocument : Word.Document, Word.Application, Word.Selection
  {
    public string Text { get; set; } = "";
    public Word.Application Application => this;
    public Word.Selection Selection => this;
  }

  public class HostInspectors : Inspectors
  {
    public readonly List<HostInspector> List = new List<HostInspector>();

    public event InspectorsEvents_NewInspectorEventHandler NewInspector;

    public IEnumerator GetEnumerator()
    {
      return List.ToList().GetEnumerator();
    }

    /// <summary>The inspector open on item, opened now if there is none.</summary>
    public HostInspector Open(object item)
    {
      var inspector = List.FirstOrDefault(i => i.CurrentItem == item);
      if (inspector == null)
      {
        inspector = new HostInspector(item);
        List.Add(inspector);
        inspector.Close += () => List.Remove(inspector);
        NewInspector?.Invoke(inspector);
      }
      return inspector;
    }
  }
}
