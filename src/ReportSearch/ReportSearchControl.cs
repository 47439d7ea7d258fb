/*
 * The alarm report page. The search button builds Alarm/Time conditions for each checked device
 * and runs a synchronous search whose results go to the report view. If no device is checked, it
 * shows an error instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using SearchAddIns.Core;

namespace SearchAddIns.ReportSearch
{
	/// <summary>报警报表查询界面：设备树、时间段和报表</summary>
	public class ReportSearchControl : SearchControlBase
	{
		public ReportSearchUserControl reportSearchUserControl1 = new ReportSearchUserControl();

		public ReportSearchControl()
		{
			this.searchButton.Click += new EventHandler(searchButton_Click);
			this.reportSearchUserControl1.Dock = DockStyle.Fill;
			// As on the file page, the Fill control must be first in the collection so that it
			// takes the space left after the docked tree and the strip.
			this.Controls.AddRange(new Control[] { this.reportSearchUserControl1, this.conditionPanel, this.treeViewControl });
		}

		void searchButton_Click(object sender, EventArgs e)
		{
			IList<IConditions> conditionsList = this.GetConditions("Alarm", "Time");
			if (conditionsList.Count == 0)
			{
				MessageService.ShowError(ResourceService.GetString("SearchAddIns.NoDeviceChecked"));
				return;
			}
			// No cancel button is added here, and this view's CancelSearch event ignores any
			// subscribers.
			new SearchManager().Sync_Search(conditionsList, ReportSearchViewContent.Instance);
		}
	}
}
