// Stand-in for Microsoft.Reporting.WinForms.ReportViewer: a grid that shows its first data source; Reset clears it.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
	public class ReportDataSource
	{
		public ReportDataSource(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; private set; }
		public object Value { get; private set; }
	}

	public class LocalReport
	{
		public readonly List<ReportDataSource> DataSources = new List<ReportDataSource>();
	}

	public class ReportViewer : UserControl
	{
		public LocalReport LocalReport { get; private set; }
		public readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true };

		public ReportViewer()
		{
			Controls.Add(Grid);
			Reset();
		}

		public void Reset()
		{
			LocalReport = new LocalReport();
			RefreshReport();
		}

		public void RefreshReport()
		{
			// Only the first data source fills a grid here, unlike Microsoft's ReportViewer, which
			// renders a report definition.
			Grid.DataSource = LocalReport.DataSources.Count > 0 ? LocalReport.DataSources[0].Value : null;
		}
	}
}
