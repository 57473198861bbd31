/*
 * Converts between .NET Image objects and COM IPictureDisp pictures by subclassing AxHost to reach
 * its protected static helpers; the private constructor means no instance is made.
 */
using System.Drawing;

/// <summary>
/// http://support.microsoft.com/default.aspx/kb/311303
/// http://support.microsoft.com/default.aspx/kb/320034/en-us
/// </summary>
internal class PictureConverter : System.Windows.Forms.AxHost
{
    private PictureConverter() : base(null) {  }

    public static stdole.IPictureDisp ToPictureDisp(Image image)
    {
        return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
    }
    public static Image ToImage(stdole.IPictureDisp picture)
    {
        return GetPictureFromIPicture(picture);
    }
}
