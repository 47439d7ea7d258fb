/*
 * A workbench view that hosts the file search page. Its constructor stores it in the static
 * Instance, which the page's buttons and the search events use, so the view created last is the
 * one they address. Cancel clicks reach subscribers through CancelSearch. Result sets are passed
 * to the result list together with their condition.
 */
using System;
using System.Data;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using SearchAddIns.Core;

namespace SearchAddIns.FileSearch
{
	/// <summary>录像文件查询视图</summary>
	public class FileSearchViewContent : AbstractViewContent, SearchAddIns.Core.IViewContent
	{
		private static FileSearchViewContent m_Instance;
		public static FileSearchViewContent Instance
		{
			get { return m_Instance; }
		}

		public FileSearchViewContent()
		{
			m_Instance = this;
			this.TitleName = ResourceService.GetString("SearchAddIns.FileSearch");
			this.Control = new FileSearchControl();
		}

		public event EventHandler<EventArgs> CancelSearch;

		/// <summary>用户取消查询</summary>
		public void OnCancelSearch()
		{
			// Copying the delegate first means that a handler removed between the null check and
			// the call cannot cause a null call.
			EventHandler<EventArgs> handler = CancelSearch;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public void AddDataTable(DataSet ds, object condition)
		{
			(this.Control as FileSearchControl).fileSearchListView.AddDataTable(ds, condition as IConditions);
		}
	}
}
