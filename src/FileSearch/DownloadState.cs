/*
 * Describes one entry in the download queue: the file, its state, its percent progress and a
 * handle used to stop it. It also holds the one shared ObservableCollection of these entries. That
 * collection raises change events when items are added, removed or replaced, but changes to an
 * item's own properties raise none.
 */
using System.Collections.ObjectModel;

namespace SearchAddIns.FileSearch
{
	/// <summary>下载状态</summary>
	public enum DownLoadingState
	{
		Stop,
		Waiting,
		DownLoading,
		Downloaded
	}

	/// <summary>下载列表中的一项</summary>
	public class DownloadState
	{
		#region 属性实现
		private FileForDownLoadAndPlay m_FileDetail;
		/// <summary>下载的文件</summary>
		public FileForDownLoadAndPlay FileDetail
		{
			get { return m_FileDetail; }
			set { m_FileDetail = value; }
		}

		/// <summary>
		/// New entries start as Waiting rather than Stop, which is the enum's first value.
		/// </summary>
		private DownLoadingState m_DownLoadingState = DownLoadingState.Waiting;
		/// <summary>下载状态（新加入的项等待下载）</summary>
		public DownLoadingState DownLoadingState
		{
			get { return m_DownLoadingState; }
			set { m_DownLoadingState = value; }
		}

		private int m_Progress;
		/// <summary>下载进度（百分比）</summary>
		public int Progress
		{
			get { return m_Progress; }
			set { m_Progress = value; }
		}

		private int m_Handler;
		/// <summary>下载句柄（用于停止下载）</summary>
		public int Handler
		{
			get { return m_Handler; }
			set { m_Handler = value; }
		}
		#endregion
	}

	/// <summary>下载队列（列表控件跟随其变化）</summary>
	public class StaticCollection
	{
		/// <summary>
		/// The instance is created eagerly once per process, so every caller sees the same queue.
		/// </summary>
		private static StaticCollection m_Instance = new StaticCollection();
		public static StaticCollection Instance
		{
			get { return m_Instance; }
		}

		private ObservableCollection<DownloadState> m_Collection = new ObservableCollection<DownloadState>();
		public ObservableCollection<DownloadState> Collection
		{
			get { return m_Collection; }
		}
	}
}
