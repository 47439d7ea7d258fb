/*
 * The recording-file search page. The search button turns the checked devices and the time range
 * into RecordFile/StartTime conditions, clears old results and starts an asynchronous search in a
 * new SearchManager. The cancel button raises the view's CancelSearch event. Progress arrives
 * through static SearchManager events, and each event becomes one line in the status list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;
using SearchAddIns.Core;

namespace SearchAddIns.FileSearch
{
	/// <summary>录像文件查询界面：设备树、时间段、查询状态、结果列表和下载列表</summary>
	public class FileSearchControl : SearchControlBase
	{
		#region 字段
		public FileSearchListView fileSearchListView = new FileSearchListView();
		public DownLoadNewControl downLoadNewControl = new DownLoadNewControl();
		public Button cancelButton = new Button();
		public ListBox statusListBox = new ListBox();
		#endregion

		public FileSearchControl()
		{
			this.searchButton.Click += new EventHandler(searchButton_Click);
			this.cancelButton.Text = ResourceService.GetString("SearchAddIns.Cancel");
			this.cancelButton.Click += delegate { FileSearchViewContent.Instance.OnCancelSearch(); };
			this.conditionPanel.Controls.Add(this.cancelButton);
			this.statusListBox.Dock = DockStyle.Top;
			this.downLoadNewControl.Dock = DockStyle.Bottom;
			this.downLoadNewControl.Height = 220;
			this.fileSearchListView.Dock = DockStyle.Fill;
			// WinForms docks controls in reverse order of this collection. The tree docks left at
			// full height first, then the condition strip and status list go to the top, and the
			// download list goes to the bottom. The result list must stay first so that it fills
			// whatever space is left.
			this.Controls.AddRange(new Control[] { this.fileSearchListView, this.downLoadNewControl, this.statusListBox, this.conditionPanel, this.treeViewControl });

			//显示查询状态
			SearchManager.BeginSearch += delegate(object sender, DisplayStateEventArgs e)
			{
				// These events are static and shared with other views, so begin and end messages
				// are shown only for this view. The per-device events below carry no view check.
				if (e.IView == FileSearchViewContent.Instance)
					this.ShowStatus("SearchAddIns.BeginSearch", e.Percent);
			};
			SearchManager.EndSearch += delegate(object sender, DisplayStateEventArgs e)
			{
				if (e.IView == FileSearchViewContent.Instance)
					this.ShowStatus("SearchAddIns.EndSearch", this.fileSearchListView.listView1.Items.Count);
			};
			SearchManager.BeginQuery += delegate(object sender, LoadEventArgs e) { this.ShowStatus("SearchAddIns.BeginQuery", e.Item.Name); };
			SearchManager.EndQuery += delegate(object sender, LoadEventArgs e) { this.ShowStatus("SearchAddIns.EndQuery", e.Item.Name); };
			SearchManager.CancelSearch += delegate(object sender, LoadEventArgs e) { this.ShowStatus("SearchAddIns.CancelSearch", e.Item.Name); };
			SearchManager.ExceptionShow += delegate(object sender, ExceptionEventArgs e) { this.ShowStatus("SearchAddIns.ExceptionShow", e.Item.Name, e.ExceptionString); };
		}

		void searchButton_Click(object sender, EventArgs e)
		{
			IList<IConditions> conditionsList = this.GetConditions("RecordFile", "StartTime");
			// The status list is cleared before the empty check, so the no-device message appears
			// on its own. Old results are cleared only when a search will actually run.
			this.statusListBox.Items.Clear();
			if (conditionsList.Count == 0)
			{
				this.ShowStatus("SearchAddIns.NoDeviceChecked");
				return;
			}
			this.fileSearchListView.listView1.Items.Clear();
			//每次查询使用新的查询管理器
			new SearchManager().Async_Search(conditionsList, FileSearchViewContent.Instance);
		}

		/// <summary>
		/// Formats the localized resource with the given arguments, then sets TopIndex so the
		/// newest line stays in view.
		/// </summary>
		private void ShowStatus(string resource, params object[] args)
		{
			this.statusListBox.Items.Add(string.Format(ResourceService.GetString(resource), args));
			this.statusListBox.TopIndex = this.statusListBox.Items.Count - 1;
		}
	}
}
