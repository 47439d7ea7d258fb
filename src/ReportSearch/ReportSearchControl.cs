using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using SearchAddIns.AlarmSearch;
using SearchAddIns.Core;
using TORTAVIA.NetView.Utility;

namespace SearchAddIns.ReportSearch
{
	/// <summary>报警报表查询界面：设备树、时间段和报表</summary>
	public class ReportSearchControl : UserControl
	{
		#region 字段
		public ReportSearchUserControl reportSearchUserControl1 = new ReportSearchUserControl();
		public TreeViewControl treeViewControl = new TreeViewControl();
		public DateTimePicker startTimePicker = new DateTimePicker();
		public DateTimePicker endTimePicker = new DateTimePicker();
		public Button searchButton = new Button();
		#endregion

		public ReportSearchControl()
		{
			this.startTimePicker.Format = this.endTimePicker.Format = DateTimePickerFormat.Custom;
			this.startTimePicker.CustomFormat = this.endTimePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
			this.searchButton.Text = ResourceService.GetString("SearchAddIns.Search");
			this.searchButton.Click += new EventHandler(searchButton_Click);
			FlowLayoutPanel conditionPanel = new FlowLayoutPanel();
			conditionPanel.Dock = DockStyle.Top;
			conditionPanel.Height = 35;
			conditionPanel.Controls.AddRange(new Control[] { this.startTimePicker, this.endTimePicker, this.searchButton });
			this.treeViewControl.Dock = DockStyle.Left;
			this.treeViewControl.Width = 250;
			this.reportSearchUserControl1.Dock = DockStyle.Fill;
			this.Controls.AddRange(new Control[] { this.reportSearchUserControl1, conditionPanel, this.treeViewControl });
		}

		/// <summary>查询条件恢复默认：不选设备，时间段为今天</summary>
		public void Init()
		{
			foreach (TreeNode node in TreeViewHelper.GetAllNodes(this.treeViewControl.TreeView))
			{
				node.Checked = false;
			}
			this.startTimePicker.Value = DateTime.Today;
			this.endTimePicker.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
		}

		void searchButton_Click(object sender, EventArgs e)
		{
			IList<IConditions> conditionsList = SearchConditions.ForDevices(this.treeViewControl.GetSelectDevices(),
				"Alarm", "Time", this.startTimePicker.Value, this.endTimePicker.Value);
			if (conditionsList.Count == 0)
			{
				MessageService.ShowError(ResourceService.GetString("SearchAddIns.NoDeviceChecked"));
				return;
			}
			new SearchManager().Sync_Search(conditionsList, ReportSearchViewContent.Instance);
		}
	}
}
