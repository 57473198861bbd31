/*
 * Loads the base customUI document from the embedded RibbonTemplate.xml, which is looked up in the
 * namespace of RibbonTemplate, and returns a new document on each call; it throws when the
 * resource is absent.
 */
using System.Xml.Linq;
using System.Reflection;

namespace Jalvefen.Outlook.Modules.Common.Ribbons
{
  public class RibbonTemplate
  {
    public virtual XDocument Read()
    {
      
      using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(RibbonTemplate), "RibbonTemplate.xml"))
      {
        if (stream == null)
        {
          throw new System.InvalidOperationException("Unable to load embedded resource for the Ribbon Template (RibbonTemplate.xml).");
        }
        return XDocument.Load(stream);
      }

    }
    
  }

}
