using System;
using System.Data;

namespace SearchAddIns.Core
{
	/// <summary>查询结果视图接口</summary>
	public interface IViewContent
	{
		/// <summary>取消查询事件</summary>
		event EventHandler<EventArgs> CancelSearch;

		/// <summary>加载查询结果（condition 为对应的查询条件）</summary>
		void AddDataTable(DataSet ds, object condition);
	}
}
