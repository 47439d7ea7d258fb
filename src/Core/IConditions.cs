/*
 * Builds a query condition from a device and a time range: Protocol is the table name, a pipe,
 * then a filter on the device ID and an inclusive time range, with both bounds written to the
 * second.
 */
using System;
using TORTAVIA.NetView.Module.Entity;

namespace SearchAddIns.Core
{
	/// <summary>查询条件接口</summary>
	public interface IConditions
	{
		/// <summary>查询的设备</summary>
		object Owner { get; }

		/// <summary>查询协议（表名|过滤条件）</summary>
		string Protocol { get; }
	}

	/// <summary>按设备和时间段查询一个表</summary>
	public class SearchConditions : IConditions
	{
		public SearchConditions(SubItem device, string table, string timeColumn, DateTime startTime, DateTime endTime)
		{
			this.m_Owner = device;
			// The device must not be null, since its ID is read here. For example, table Alarm,
			// column Time and device ID 5 give "Alarm|DeviceID = 5 AND Time >= 'start' AND Time <=
			// 'end'".
			this.m_Protocol = string.Format("{0}|DeviceID = {1} AND {2} >= '{3:yyyy-MM-dd HH:mm:ss}' AND {2} <= '{4:yyyy-MM-dd HH:mm:ss}'",
				table, device.ID, timeColumn, startTime, endTime);
		}

		#region 属性实现
		private object m_Owner;
		public object Owner
		{
			get { return m_Owner; }
		}

		private string m_Protocol;
		public string Protocol
		{
			get { return m_Protocol; }
		}
		#endregion
	}
}
