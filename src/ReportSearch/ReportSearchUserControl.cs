/*
 * Wraps a report viewer that fills the control. The viewer is a public field so the report view
 * can load data into it and refresh it.
 */
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;

namespace SearchAddIns.ReportSearch
{
	/// <summary>
	/// 报表显示控件
	/// </summary>
	public class ReportSearchUserControl : UserControl
	{
		public ReportViewer reportViewer1 = new ReportViewer();

		public ReportSearchUserControl()
		{
			this.reportViewer1.Dock = DockStyle.Fill;
			this.Controls.Add(this.reportViewer1);
		}
	}
}
