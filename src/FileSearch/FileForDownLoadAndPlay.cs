/*
 * Holds one recorded file found on a device: its name there, a local save path, the device and the
 * recording start time.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.FileSearch
{
	/// <summary>可下载和播放的录像文件</summary>
	public class FileForDownLoadAndPlay
	{
		#region 属性实现
		private string m_FileName;
		/// <summary>设备上的文件名</summary>
		public string FileName
		{
			get { return m_FileName; }
			set { m_FileName = value; }
		}

		/// <summary>
		/// The result list sets only the other three properties, so this stays null after results
		/// are loaded.
		/// </summary>
		private string m_DownLoadPath;
		/// <summary>下载保存路径</summary>
		public string DownLoadPath
		{
			get { return m_DownLoadPath; }
			set { m_DownLoadPath = value; }
		}

		private SubItem m_Device;
		/// <summary>录像所在设备</summary>
		public SubItem Device
		{
			get { return m_Device; }
			set { m_Device = value; }
		}

		private DateTime m_StartTime;
		/// <summary>录像开始时间</summary>
		public DateTime StartTime
		{
			get { return m_StartTime; }
			set { m_StartTime = value; }
		}
		#endregion
	}
}
