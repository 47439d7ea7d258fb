/*
 * Lists a download queue, the DownloadState collection of StaticCollection.Instance, and runs its
 * downloads with at most DownloadConfigure.MaxDownLoadCount entries in the DownLoading state. Each
 * row's Tag holds its entry, and a CollectionChanged handler keeps the rows in step with the
 * queue. Start, Stop and Delete change entry states and then call Schedule. Schedule turns Waiting
 * entries into downloads through the proxy of the device's route. The progress and completion
 * callbacks update the entries and their rows, and each completion reschedules.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.UI;
using VideoPlayer;

namespace SearchAddIns.FileSearch
{
	/// <summary>下载列表控件：按设置的同时下载数下载队列中的文件</summary>
	public class DownLoadNewControl : UserControl
	{
		#region 字段
		private ListView m_ListView = new ListView();
		private ToolStrip toolStrip;
		private ObservableCollection<DownloadState> collection = StaticCollection.Instance.Collection;
		#endregion

		#region 构造函数
		public DownLoadNewControl()
		{
			this.m_ListView.View = View.Details;
			this.m_ListView.FullRowSelect = true;
			this.m_ListView.HideSelection = false;
			this.m_ListView.Dock = DockStyle.Fill;
			foreach (string column in new string[] { "FileName", "DownLoadPath", "State", "Progress" })
			{
				this.m_ListView.Columns.Add(ResourceService.GetString("SearchAddIns." + column), 200);
			}
			this.m_ListView.SelectedIndexChanged += delegate { this.UpdateToolbar(); };
			this.toolStrip = AddInTree.Build(new ToolStrip(), this, "/Galnolio/Workbench/FileSearch/DownLoad/ToolBar");
			// The list is added before the toolbar, so the toolbar docks to the top first and the
			// fill list takes the space left below it.
			this.Controls.Add(this.m_ListView);
			this.Controls.Add(this.toolStrip);

			//列表跟随下载队列变化
			this.collection.CollectionChanged += new NotifyCollectionChangedEventHandler(collection_CollectionChanged);
			// No Schedule runs here, so waiting entries queued before this control existed start
			// only at the next start, stop, completion or queue change.
			this.AddRows(this.collection);
		}
		#endregion

		#region 公共属性
		public ListView ListView
		{
			get { return m_ListView; }
		}
		#endregion

		#region 公共方法
		public void Start()
		{
			this.Start(this.Selected());
		}

		public void StartAll()
		{
			this.Start(this.collection);
		}

		public void Stop()
		{
			this.Stop(this.Selected());
		}

		public void StopAll()
		{
			this.Stop(this.collection);
		}

		//停止并删除选中项
		public void Delete()
		{
			// This is a copied list, so removing rows cannot change it, and stopping first cancels
			// any running downloads. Each Remove fires CollectionChanged, which drops the row and
			// reschedules.
			List<DownloadState> selected = this.Selected();
			this.Stop(selected);
			foreach (DownloadState ds in selected)
			{
				this.collection.Remove(ds);
			}
		}

		//在播放窗口中播放选中的文件
		public void PlayFile()
		{
			NetViewPlayer player = new NetViewPlayer();
			player.Dock = DockStyle.Fill;
			// Needs a selected row, since index 0 of an empty list throws; only the first selected
			// file plays.
			player.PlayParas.FileName = this.Selected()[0].FileDetail.DownLoadPath;
			player.Play();
			Form form = new Form();
			form.Text = Path.GetFileName(player.PlayParas.FileName);
			form.Size = new System.Drawing.Size(1200, 600);
			form.Controls.Add(player);
			form.Controls.Add(AddInTree.Build(new ToolStrip(), player, "/Galnolio/Workbench/FileSearch/Player/ToolBar"));
			form.Show();
		}

		//将选中的文件转换为AVI（保存在原文件旁）
		public void TransAvi()
		{
			foreach (DownloadState ds in this.Selected())
			{
				// Swaps the extension, so D:\rec\a.zv is written to D:\rec\a.avi.
				AviConverter.Convert(ds.FileDetail.DownLoadPath, Path.ChangeExtension(ds.FileDetail.DownLoadPath, ".avi"));
			}
		}

		//打开选中文件所在的文件夹
		public void OpenDirectory()
		{
			// The path is quoted so a directory with spaces reaches explorer as one argument.
			Process.Start("explorer.exe", "\"" + Path.GetDirectoryName(this.Selected()[0].FileDetail.DownLoadPath) + "\"");
		}

		//按开始时间顺序合并选中的文件
		public void MergeFile()
		{
			SaveFileDialog saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.Filter = "ZV(*.zv)|*.zv";
			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// Create truncates an existing file, and with nothing selected the file stays empty.
			// Sources are appended as raw bytes in StartTime order, so a file starting at 00:00
			// goes before one starting at 06:00.
			using (FileStream target = File.Create(saveFileDialog1.FileName))
			{
				foreach (DownloadState ds in this.Selected().OrderBy(d => d.FileDetail.StartTime))
				{
					using (FileStream source = File.OpenRead(ds.FileDetail.DownLoadPath))
					{
						source.CopyTo(target);
					}
				}
			}
		}
		#endregion

		#region 内部实现方法
		private List<DownloadState> Selected()
		{
			return this.m_ListView.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag as DownloadState).ToList();
		}

		private void Start(IEnumerable<DownloadState> states)
		{
			// Only stopped entries are queued; Schedule decides which of them begin now.
			foreach (DownloadState ds in states.Where(d => d.DownLoadingState == DownLoadingState.Stop))
			{
				ds.DownLoadingState = DownLoadingState.Waiting;
				this.ShowRow(ds);
			}
			this.Schedule();
		}

		private void Stop(IEnumerable<DownloadState> states)
		{
			// Downloaded entries keep their state; running ones are cancelled by their handler
			// before becoming Stop, and Schedule then fills the freed slots.
			foreach (DownloadState ds in states.Where(d => d.DownLoadingState != DownLoadingState.Downloaded))
			{
				if (ds.DownLoadingState == DownLoadingState.DownLoading)
				{
					DataService.Proxy.CancelAsync(ds.Handler);
				}
				ds.DownLoadingState = DownLoadingState.Stop;
				this.ShowRow(ds);
			}
			this.Schedule();
		}

		//按设置的同时下载数启动等待中的下载
		private void Schedule()
		{
			int running = this.collection.Count(d => d.DownLoadingState == DownLoadingState.DownLoading);
			foreach (DownloadState ds in this.collection.Where(d => d.DownLoadingState == DownLoadingState.Waiting).ToList())
			{
				// With a maximum of 2 and one running, the first waiting entry passes (1 < 2, and
				// the count becomes 2) and the second breaks (2 >= 2). A maximum of 0 starts
				// nothing.
				if (running++ >= DownloadConfigure.MaxDownLoadCount)
				{
					break;
				}
				ds.DownLoadingState = DownLoadingState.DownLoading;
				ds.Progress = 0;
				// The handler is kept so Stop can cancel the download; the entry goes as user
				// state so the callbacks can find it.
				ds.Handler = DataService.GetProxy(ds.FileDetail.Device.IncludedRoute.RoutePath).DownLoadFile(
					ds.FileDetail.FileName, ds.FileDetail.DownLoadPath, ds, download_ProgressChanged, download_Completed);
				this.ShowRow(ds);
			}
		}

		private void AddRows(IEnumerable<DownloadState> states)
		{
			foreach (DownloadState ds in states)
			{
				ListViewItem item = new ListViewItem(new string[] { "", "", "", "" });
				item.Tag = ds;
				this.m_ListView.Items.Add(item);
				this.ShowRow(ds);
			}
		}

		private ListViewItem Row(DownloadState ds)
		{
			return this.m_ListView.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Tag == ds);
		}

		private void ShowRow(DownloadState ds)
		{
			ListViewItem item = this.Row(ds);
			//已删除的下载不再显示
			if (item == null)
			{
				return;
			}
			item.SubItems[0].Text = ds.FileDetail.FileName;
			item.SubItems[1].Text = ds.FileDetail.DownLoadPath;
			// The resource key follows the state, e.g. SearchAddIns.Waiting; a progress of 45
			// shows as 45%.
			item.SubItems[2].Text = ResourceService.GetString("SearchAddIns." + ds.DownLoadingState);
			item.SubItems[3].Text = ds.Progress + "%";
			this.UpdateToolbar();
		}

		private void UpdateToolbar()
		{
			AddInTree.Update(this.toolStrip.Items);
		}
		#endregion

		#region 事件实现
		void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (DownloadState ds in e.OldItems)
				{
					this.m_ListView.Items.Remove(this.Row(ds));
				}
			}
			if (e.NewItems != null)
			{
				this.AddRows(e.NewItems.Cast<DownloadState>());
			}
			// Lets newly added Waiting entries start and fills slots freed by removals.
			this.Schedule();
		}

		void download_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			DownloadState ds = e.UserState as DownloadState;
			ds.Progress = e.ProgressPercentage;
			this.ShowRow(ds);
		}

		void download_Completed(object sender, AsyncCompletedEventArgs e)
		{
			DownloadState ds = e.UserState as DownloadState;
			//停止时已更新状态
			if (e.Cancelled)
			{
				return;
			}
			if (e.Error == null)
			{
				ds.DownLoadingState = DownLoadingState.Downloaded;
				ds.Progress = 100;
			}
			else
			{
				// A failed download returns to Stop, so it can be started again.
				ds.DownLoadingState = DownLoadingState.Stop;
				MessageService.ShowError(e.Error.Message);
			}
			this.ShowRow(ds);
			this.Schedule();
		}
		#endregion
	}
}
