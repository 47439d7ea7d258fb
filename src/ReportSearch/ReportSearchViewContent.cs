/*
 * A workbench view for alarm reports. Its constructor publishes it as the static Instance that the
 * report page's search uses. Each result set replaces the viewer's contents, binding the Alarm
 * table under the data source name Alarm.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Microsoft.Reporting.WinForms;

namespace SearchAddIns.ReportSearch
{
	/// <summary>报警报表查询视图</summary>
	public class ReportSearchViewContent : AbstractViewContent, SearchAddIns.Core.IViewContent
	{
		private static ReportSearchViewContent m_Instance;
		public static ReportSearchViewContent Instance
		{
			get { return m_Instance; }
		}

		public ReportSearchViewContent()
		{
			m_Instance = this;
			this.TitleName = ResourceService.GetString("SearchAddIns.ReportSearch");
			this.Control = new ReportSearchControl();
		}

		//同步查询不会取消
		public event EventHandler<EventArgs> CancelSearch { add { } remove { } }

		/// <summary>将查询结果交给报表显示</summary>
		public void AddDataTable(DataSet ds, object condition)
		{
			ReportViewer reportViewer = (this.Control as ReportSearchControl).reportSearchUserControl1.reportViewer1;
			// Reset clears the previous report and its data sources, so each result replaces the
			// last instead of adding to it. A result with no Alarm table still refreshes the
			// viewer, but with no data source.
			reportViewer.Reset();
			if (ds.Tables.Contains("Alarm"))
			{
				reportViewer.LocalReport.DataSources.Add(new ReportDataSource("Alarm", ds.Tables["Alarm"]));
			}
			reportViewer.RefreshReport();
		}
	}
}
