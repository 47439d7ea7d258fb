/*
 * Tests drive the host workbench through its Search menu, dialogs and toolbars, then assert on the
 * state of the resulting controls. The static constructor starts the program once, shows the
 * workbench and makes an emptied temp folder the current directory. Each test instance installs a
 * WinForms synchronization context, so posted callbacks run whenever Pump calls DoEvents. The view
 * opened by FileSearch and the StaticCollection download queue persist across tests, so tests
 * capture counts or stop earlier downloads before asserting. Answer must be called before the
 * click that opens a modal dialog, because the dialog blocks until the timer answers it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.AlarmSearch;
using SearchAddIns.Core;
using SearchAddIns.FileSearch;
using SearchAddIns.ReportSearch;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;
using VideoPlayer;
using Xunit;

// 各项工作从宿主的工作台开始，经由插件树的菜单和工具条
public class JobTests
{
	/// <summary>
	/// Deleted and recreated once per run, so downloads from an earlier run cannot satisfy file
	/// assertions.
	/// </summary>
	static readonly string folder = Path.Combine(Path.GetTempPath(), "SearchAddIns.Tests");

	/// <summary>
	/// Runs once before the first test; the folder is deleted recursively before it is recreated
	/// and made current, so relative paths land in it.
	/// </summary>
	static JobTests()
	{
		NetView.Program.Start();
		WorkbenchSingleton.Workbench.Show();
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
		Environment.CurrentDirectory = Directory.CreateDirectory(folder).FullName;
	}

	public JobTests()
	{
		// xUnit builds a new instance per test, so every test gets this context on its thread
		// before it clicks anything.
		SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
	}

	[Fact]
	public void DeviceTreeHoldsOfficesWithDevicesAndTheirQueryableNonDoChildren()
	{
		TreeViewControl tree = new TreeViewControl();
		IList<TreeNode> nodes = TreeViewHelper.GetAllNodes(tree.TreeView);
		// The expected text pins both the nodes and their order, which is what lets nodes[3] below
		// refer to Camera 3.
		Assert.Equal("Headquarters,South station (server offline),Encoder 2,Camera 3,North station,Encoder 1,Camera 1,Camera 2,Door 1",
			string.Join(",", nodes.Select(n => n.Text)));
		Check(tree, "Camera 1", "Camera 3");
		// Two checked cameras share a type; mixing a camera with a door, or checking nothing,
		// makes IsSameType false.
		Assert.True(tree.IsSameType && tree.BelongType == typeof(CameraDevice));
		Check(tree, "Camera 1", "Door 1");
		Assert.False(tree.IsSameType);
		Check(tree);
		Assert.False(tree.IsSameType);
		// Selecting by the tag alone must find the same node instance that holds it.
		tree.SetTreeNodeByTag((SubItem)nodes[3].Tag);
		Assert.Same(nodes[3], tree.TreeView.SelectedNode);
	}

	[Fact]
	public void FileSearchMenuOpensTheViewAndThenReselectsIt()
	{
		FileSearchControl control = FileSearch();
		// A second menu click reuses the open view instead of adding another.
		Assert.Same(control, FileSearch());
		Assert.Single(WorkbenchSingleton.Workbench.ViewContentCollection.OfType<FileSearchViewContent>());
	}

	[Fact]
	public void SearchListsTheCheckedDevicesFilesInTheSpanPastAServerError()
	{
		// The span is 06:00 to 12:00 and both the 06 and 12 files are listed, so both ends are
		// inclusive; Camera 3's failure is reported but the other devices are still searched.
		FileSearchControl c = Search(6, 12, "Camera 3", "Camera 1", "Camera 2");
		Assert.Equal("Camera 1 06,Camera 1 12,Camera 2 06,Camera 2 12",
			string.Join(",", Results(c).Select(i => i.SubItems[1].Text + " " + ((FileForDownLoadAndPlay)i.Tag).StartTime.ToString("HH"))));
		Assert.Equal("Camera 3: Server /south is not reachable", c.statusListBox.Items[2]);
	}

	[Fact]
	public void SearchWithNoDeviceSaysSoAndCancelStopsIt()
	{
		FileSearchControl c = Search(0, 24);
		// The first status line is the message, since nothing is checked.
		Assert.Equal("No device is checked.", c.statusListBox.Items[0]);
		Check(c.treeViewControl, "Camera 1", "Camera 2");
		c.searchButton.PerformClick();
		c.cancelButton.PerformClick();
		// With done always false, Pump simply processes messages for 300 ms so the cancellation
		// can be reported.
		Pump(() => false, 300);
		Assert.Contains("Camera 1: search cancelled", c.statusListBox.Items.Cast<string>());
		Assert.Empty(Results(c));
		// 同一个查询管理器查完或取消后再查，仍查全部条件
		SearchManager m = new SearchManager();
		// Every checked device is searched over the whole day, and results are delivered to the
		// shared view content.
		IList<IConditions> list = c.treeViewControl.GetSelectDevices()
			.Select(d => (IConditions)new SearchConditions(d, "RecordFile", "StartTime", DateTime.Today, DateTime.Today.AddDays(1))).ToList();
		foreach (bool cancel in new[] { false, true, false })
		{
			m.Async_Search(list, FileSearchViewContent.Instance);
			if (cancel) c.cancelButton.PerformClick();
			Pump(() => false, 300);
		}
		// The count is taken after the complete, cancelled and complete runs.
		Assert.Equal(16, Results(c).Count);
	}

	[Fact]
	public void DownloadCommandQueuesNoneOneOrSeveralSelectedResults()
	{
		FileSearchControl c = Search(0, 12, "Camera 1");
		ToolStripItem download = c.fileSearchListView.listView1.ContextMenuStrip.Items["DownLoad"];
		List<ListViewItem> results = Results(c);
		IList<DownloadState> queue = StaticCollection.Instance.Collection;
		// The queue is shared across tests, so only growth past this count is checked.
		int count = queue.Count;
		download.PerformClick();
		// With nothing selected the command queues nothing.
		Assert.Equal(count, queue.Count);
		results[0].Selected = true;
		// The dialog field whose text equals the item's text is replaced with a path, and that
		// path is the one queued.
		Answer(f => Controls<ComboBox>(f).Single(b => b.Text == results[0].Text).Text = Path.Combine(folder, "one.zv"));
		download.PerformClick();
		Assert.Equal(Path.Combine(folder, "one.zv"), queue.Last().FileDetail.DownLoadPath);
		results[1].Selected = results[2].Selected = true;
		// With several items selected the dialog is accepted unchanged, so each queued path equals
		// its item's text.
		Answer(f => { });
		download.PerformClick();
		// Skipping count + 1 passes the earlier entries and the single download queued above.
		Assert.Equal(results.Select(i => i.Text), queue.Skip(count + 1).Select(d => d.FileDetail.DownLoadPath));
	}

	[Fact]
	public void DownloadListRunsAsManyAtOnceAsTheSettingAllowsAndButtonsFollowTheState()
	{
		DownLoadNewControl list = FileSearch().downLoadNewControl;
		// Stopping everything first keeps downloads from other tests from taking the one slot set
		// next.
		ClickTool(list, "StopAll");
		Answer(f => Controls<NumericUpDown>(f).Single().Value = 1);
		ClickTool(list, "Configure");
		DownloadState[] states = Queue(list, 0, 6, 12);
		Assert.Equal("DownLoading Waiting Waiting", string.Join(" ", states.Select(s => s.DownLoadingState)));
		Select(list, states[1]);
		// A waiting item cannot be started, though ClickTool below requires Stop to be enabled.
		Assert.False(Tool(list, "Start").Enabled);
		ClickTool(list, "Stop");
		Select(list, states[2]);
		ClickTool(list, "Delete");
		Assert.DoesNotContain(states[2], StaticCollection.Instance.Collection);
		Select(list, states[1]);
		ClickTool(list, "Start");
		// With the limit at 1, the restarted item finishes only after the first one.
		Pump(() => states[1].DownLoadingState == DownLoadingState.Downloaded);
		Assert.Equal(111024, new FileInfo(states[0].FileDetail.DownLoadPath).Length);
		Assert.Equal(111030, new FileInfo(states[1].FileDetail.DownLoadPath).Length);
		Assert.True(Tool(list, "Play").Enabled);
		// Hours 12 and 18 map to result indexes 2 and 3.
		states = Queue(list, 12, 18);
		Select(list, states[0]);
		ClickTool(list, "Stop");
		Pump(() => false, 500);
		Assert.Equal(DownLoadingState.Stop, states[0].DownLoadingState);
	}

	[Fact]
	public void DownloadedFilesConvertToAviMergeInTimeOrderAndOpenTheirFolder()
	{
		DownLoadNewControl list = FileSearch().downLoadNewControl;
		// Queued hour 18 before hour 6, so the queue is the reverse of time order.
		DownloadState[] states = Queue(list, 18, 6);
		string[] paths = states.Select(s => s.FileDetail.DownLoadPath).ToArray();
		Pump(() => Tool(list, "Play").Enabled);
		ClickTool(list, "TransAvi");
		// An AVI file is a RIFF container, so the converted file starts with that tag.
		Assert.StartsWith("RIFF", File.ReadAllText(Path.ChangeExtension(paths[0], ".avi")));
		Answer(f => Controls<ComboBox>(f).Single(b => b.Text == "").Text = Path.Combine(folder, "merged.zv"));
		ClickTool(list, "Merge");
		// The merged file holds the hour 6 file before the hour 18 file, showing that merging
		// sorts by time rather than by queue order.
		Assert.Equal(File.ReadAllText(paths[1]) + File.ReadAllText(paths[0]), File.ReadAllText(Path.Combine(folder, "merged.zv")));
		ClickTool(list, "OpenDirectory");
	}

	[Fact]
	public void PlayerCommandsActOnThePlayerAndItsToolbarFollowsItsState()
	{
		DownLoadNewControl list = FileSearch().downLoadNewControl;
		Queue(list, 0);
		Pump(() => Tool(list, "Play").Enabled);
		ClickTool(list, "Play");
		// The player opens as the newest form.
		Form form = Application.OpenForms.Cast<Form>().Last();
		PlayParas state = Controls<NetViewPlayer>(form).Single().PlayParas;
		// Play is disabled while the file is already playing.
		Assert.False(Tool(form, "Play").Enabled);
		foreach (string id in "Pause Forward Forward Back Fast Slow Slow Picture SoundOpen ZoomIn HideTaskBar Play Record".Split(' '))
			ClickTool(form, id);
		Assert.Equal("Play 10 0.5 True True True", string.Join(" ", state.PlayState, state.Position, state.Speed, state.IsSoundOpen, state.IsZoomIn, state.IsRecord));
		// The Picture command writes a bitmap next to the played file.
		Assert.True(File.Exists(Path.ChangeExtension(state.FileName, ".bmp")));
		foreach (string id in "SoundClose StopZoomIn ShowTaskBar StopRecord Stop".Split(' '))
			ClickTool(form, id);
		Assert.Equal("Stop False False False", string.Join(" ", state.PlayState, state.IsSoundOpen, state.IsZoomIn, state.IsRecord));
		Assert.False(Tool(form, "Pause").Enabled || Tool(form, "Stop").Enabled);
		// Closed so later tests taking the last open form do not pick up this player.
		form.Close();
	}

	[Fact]
	public void ReportSearchOpensWhenLoggedInAndShowsTheCheckedDevicesAlarmsInTheSpan()
	{
		ModuleManager.Instance.Context.LoginState = LoginState.Logouted;
		Menu("ReportSearch");
		// While logged out, the menu click opens no view.
		Assert.Null(ReportSearchViewContent.Instance);
		ModuleManager.Instance.Context.Login("admin");
		Menu("ReportSearch");
		ReportSearchControl c = ReportSearchViewContent.Instance.Control as ReportSearchControl;
		// The start picker defaults to midnight today.
		Assert.Equal(DateTime.Today, c.startTimePicker.Value);
		Check(c.treeViewControl, "Camera 3", "Door 1");
		c.startTimePicker.Value = DateTime.Today.AddHours(6);
		c.searchButton.PerformClick();
		DataTable alarms = c.reportSearchUserControl1.reportViewer1.LocalReport.DataSources[0].Value as DataTable;
		// Only alarms after the 06:00 start are listed, grouped by device.
		Assert.Equal("21 07,21 13,21 19,13 07,13 13,13 19",
			string.Join(",", alarms.Rows.Cast<DataRow>().Select(r => r["DeviceID"] + " " + ((DateTime)r["Time"]).ToString("HH"))));
		Check(c.treeViewControl);
		string title = null;
		// With nothing checked the search raises a dialog; its title is captured before it is
		// accepted.
		Answer(f => title = f.Text);
		c.searchButton.PerformClick();
		Assert.Equal("Error", title);
	}

	static void Menu(string id)
	{
		((ToolStripMenuItem)WorkbenchSingleton.Workbench.Controls.OfType<MenuStrip>().Single().Items["Search"]).DropDownItems[id].PerformClick();
	}

	static FileSearchControl FileSearch()
	{
		Menu("FileSearch");
		return FileSearchViewContent.Instance.Control as FileSearchControl;
	}

	static FileSearchControl Search(int fromHour, int toHour, params string[] devices)
	{
		FileSearchControl c = FileSearch();
		Check(c.treeViewControl, devices);
		c.startTimePicker.Value = DateTime.Today.AddHours(fromHour);
		c.endTimePicker.Value = DateTime.Today.AddHours(toHour);
		c.searchButton.PerformClick();
		// Waits up to the default 10 s for the final status line.
		Pump(() => c.statusListBox.Items.Cast<string>().Any(s => s.StartsWith("Search ended")));
		return c;
	}

	static List<ListViewItem> Results(FileSearchControl c)
	{
		return c.fileSearchListView.listView1.Items.Cast<ListViewItem>().ToList();
	}

	// 与下载命令一样把 Camera 1 今天这些时刻的录像加入下载队列，选中它们
	static DownloadState[] Queue(DownLoadNewControl list, params int[] hours)
	{
		List<ListViewItem> results = Results(Search(0, 24, "Camera 1"));
		// h / 6 maps an hour to a result index, e.g. hour 12 gives index 2 of Camera 1's day
		// search.
		DownloadState[] states = hours.Select(h => new DownloadState { FileDetail = (FileForDownLoadAndPlay)results[h / 6].Tag }).ToArray();
		foreach (DownloadState s in states)
		{
			// Named after the current queue length, e.g. "5.zv" for a queue of five, so files from
			// different tests do not collide.
			s.FileDetail.DownLoadPath = Path.Combine(folder, StaticCollection.Instance.Collection.Count + ".zv");
			StaticCollection.Instance.Collection.Add(s);
		}
		Select(list, states);
		return states;
	}

	static void Check(TreeViewControl tree, params string[] devices)
	{
		// Every node is set, so listing no devices unchecks the whole tree.
		foreach (TreeNode n in TreeViewHelper.GetAllNodes(tree.TreeView))
			n.Checked = devices.Contains(n.Text);
	}

	static void Select(DownLoadNewControl list, params DownloadState[] states)
	{
		foreach (ListViewItem i in list.ListView.Items)
			i.Selected = states.Contains(i.Tag);
	}

	static ToolStripItem Tool(Control owner, string id)
	{
		// Only a ToolStrip directly under the owner is searched, and exactly one must exist.
		return owner.Controls.OfType<ToolStrip>().Single().Items[id];
	}

	static void ClickTool(Control owner, string id)
	{
		// PerformClick does nothing on a disabled item, so this assert makes a silent no-op fail
		// and names the command.
		Assert.True(Tool(owner, id).Enabled, id);
		Tool(owner, id).PerformClick();
	}

	static void Pump(Func<bool> done, int milliseconds = 10000)
	{
		// Processes queued messages every 10 ms until done returns true or the time runs out.
		for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); !done() && DateTime.Now < end; Thread.Sleep(10))
			Application.DoEvents();
	}

	// 回答下一个对话框：先填写，再按确定
	static void Answer(Action<Form> fill)
	{
		// The tick arrives 200 ms later on the UI thread, running inside the modal loop of the
		// dialog opened meanwhile.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200, Enabled = true };
		timer.Tick += delegate
		{
			// Disposed on the first tick, so the dialog is answered only once.
			timer.Dispose();
			Form dialog = Application.OpenForms.Cast<Form>().Last();
			fill(dialog);
			((IButtonControl)dialog.AcceptButton).PerformClick();
		};
	}

	static IEnumerable<T> Controls<T>(Control parent)
	{
		// Walks the control tree depth first and yields descendants before the control itself; the
		// cast goes through object because T is unconstrained.
		return parent.Controls.Cast<Control>().SelectMany(c => Controls<T>(c).Concat(c is T ? new[] { (T)(object)c } : new T[0]));
	}
}
