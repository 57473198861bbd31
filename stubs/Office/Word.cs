// Stand-in declarations of the Word object model (Microsoft.Office.Interop.Word) that a mail
// inspector's WordEditor offers; only the members the add-in calls.
namespace Microsoft.Office.Interop.Word
{
  public interface Document
  {
    Application Application { get; }
  }

  public interface Application
  {
    Selection Selection { get; }
  }

  public interface Selection
  {
    string Text { get; }
  }
}
