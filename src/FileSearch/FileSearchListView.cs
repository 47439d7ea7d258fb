/*
 * Shows recording-file results as a details list with five columns. It adds one row for each row
 * of a result's RecordFile table. Each list row's Tag holds a FileForDownLoadAndPlay built from
 * the file name, the condition's device and the start time.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ICSharpCode.Core;
using SearchAddIns.Core;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.FileSearch
{
	/// <summary>录像文件查询结果列表</summary>
	public class FileSearchListView : UserControl
	{
		public ListView listView1 = new ListView();

		public FileSearchListView()
		{
			this.listView1.View = View.Details;
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Dock = DockStyle.Fill;
			foreach (string column in new string[] { "FileName", "Device", "StartTime", "EndTime", "Size" })
			{
				this.listView1.Columns.Add(ResourceService.GetString("SearchAddIns." + column), 150);
			}
			this.listView1.ContextMenuStrip = AddInTree.Build(new ContextMenuStrip(), this, "/Galnolio/Workbench/FileSearch/ResultList/ContextMenu");
			this.Controls.Add(this.listView1);
		}

		/// <summary>加入一个设备的查询结果，每个文件一行</summary>
		public void AddDataTable(DataSet ds, IConditions condition)
		{
			// A result with no RecordFile table adds nothing and raises no error.
			if (!ds.Tables.Contains("RecordFile"))
			{
				return;
			}
			foreach (DataRow row in ds.Tables["RecordFile"].Rows)
			{
				FileForDownLoadAndPlay file = new FileForDownLoadAndPlay();
				// Owner must be a SubItem. Otherwise Device is null, and reading Device.Name below
				// throws.
				file.Device = condition.Owner as SubItem;
				file.FileName = row["FileName"].ToString();
				// StartTime must hold a value, because Convert.ToDateTime throws on DBNull.
				// EndTime and Size are only converted with ToString, so a null there shows as
				// empty text.
				file.StartTime = Convert.ToDateTime(row["StartTime"]);
				ListViewItem item = new ListViewItem(new string[] { file.FileName, file.Device.Name,
					file.StartTime.ToString(), row["EndTime"].ToString(), row["Size"].ToString() });
				item.Tag = file;
				this.listView1.Items.Add(item);
			}
		}
	}
}
