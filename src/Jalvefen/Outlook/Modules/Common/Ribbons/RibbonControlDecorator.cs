using System.Resources;
using Microsoft.Office.Core;
using Office = Microsoft.Office.Core;


namespace Jalvefen.Outlook.Modules.Common.Ribbons
{
	/// <summary>
	///   A class the wraps the IRibbonControl object to customize the Tag.
	/// </summary>
	/// <remarks>
	///   If it is not already obviously, this class follows the Decorator pattern.
	/// </remarks>
	public class RibbonControlDecorator : IRibbonControl
	{
		/// <summary>
		/// Context and Id pass through to this control; only Tag is replaced.
		/// </summary>
		private IRibbonControl m_referenceControl;

		private string m_userTag;

		/// <summary>
		/// Protected so instances come from Create.
		/// </summary>
		protected RibbonControlDecorator(IRibbonControl referenceControl, string userTag)
		{
			m_referenceControl = referenceControl;
			m_userTag = userTag;
		}

		#region IRibbonControl Members

		public object Context
		{
			get { return m_referenceControl.Context; }
		}

		public string Id
		{
			get { return m_referenceControl.Id; }
		}

		public string Tag
		{
			get { return m_userTag; }
		}

		#endregion

		/// <summary>
		/// Wraps a control so callbacks see userTag in place of the tag the ribbon markup supplied.
		/// </summary>
		public static IRibbonControl Create(IRibbonControl control, string userTag)
		{
			return new RibbonControlDecorator(control, userTag);
		}
	}
}
