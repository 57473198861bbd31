/*
 * Shows modal dialogs, either a Windows Forms form or a view chosen by model label or view name,
 * and gives the application version.
 */
using System;
using System.Windows.Forms;

namespace Jalvefen.SlickSchedule.Common.UIHost
{
	public interface IUIHost
	{
		DialogResult ShowDialog(Form winForm);
		bool? ShowModelModal(string viewLabel, object model);
		bool? ShowViewModal(string viewName, object ownerViewModel);
		Version ApplicationVersion { get; }
	}
}
