/*
 * The shared query page puts a device tree on the left and a top strip with start and end time
 * pickers and a search button. Subclasses add their own controls to that strip and their own
 * handler to the button. Init resets the device ticks and the time range. GetConditions turns each
 * selected device, plus the two picker values, into one condition.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using SearchAddIns.AlarmSearch;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;

namespace SearchAddIns.Core
{
	/// <summary>查询界面的公共部分：设备树、时间段和查询按钮</summary>
	public class SearchControlBase : UserControl
	{
		#region 字段
		public TreeViewControl treeViewControl = new TreeViewControl();
		public DateTimePicker startTimePicker = new DateTimePicker();
		public DateTimePicker endTimePicker = new DateTimePicker();
		public Button searchButton = new Button();
		protected FlowLayoutPanel conditionPanel = new FlowLayoutPanel();
		#endregion

		public SearchControlBase()
		{
			this.startTimePicker.Format = this.endTimePicker.Format = DateTimePickerFormat.Custom;
			this.startTimePicker.CustomFormat = this.endTimePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
			this.searchButton.Text = ResourceService.GetString("SearchAddIns.Search");
			this.conditionPanel.Dock = DockStyle.Top;
			this.conditionPanel.Height = 35;
			this.conditionPanel.Controls.AddRange(new Control[] { this.startTimePicker, this.endTimePicker, this.searchButton });
			this.treeViewControl.Dock = DockStyle.Left;
			this.treeViewControl.Width = 250;
			this.Init();
		}

		/// <summary>查询条件恢复默认：不选设备，时间段为今天</summary>
		public void Init()
		{
			foreach (TreeNode node in TreeViewHelper.GetAllNodes(this.treeViewControl.TreeView))
			{
				node.Checked = false;
			}
			this.startTimePicker.Value = DateTime.Today;
			// The end time is the last second of today, so the range runs from today 00:00:00 to
			// 23:59:59. This matches the second-precision format and the inclusive <= bound in the
			// filter.
			this.endTimePicker.Value = DateTime.Today.AddDays(1).AddSeconds(-1);
		}

		/// <summary>每个选中设备一个查询条件</summary>
		protected IList<IConditions> GetConditions(string table, string timeColumn)
		{
			List<IConditions> conditionsList = new List<IConditions>();
			// Each returned item is cast to Device by the foreach. When nothing is selected, the
			// list comes back empty, and callers check its Count.
			foreach (Device device in this.treeViewControl.GetSelectDevices())
			{
				conditionsList.Add(new SearchConditions(device, table, timeColumn, this.startTimePicker.Value, this.endTimePicker.Value));
			}
			return conditionsList;
		}
	}
}
