// Stand-in for ICSharpCode.SharpDevelop.Gui, the host's workbench: views, and a window with the main menu
// from the add-in tree and one tab a view.
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
	public interface IWorkbenchWindow
	{
		void SelectWindow();
	}

	public interface IBaseViewContent
	{
		Control Control { get; }
		IWorkbenchWindow WorkbenchWindow { get; set; }
		string TitleName { get; }
	}

	public interface IViewContent : IBaseViewContent
	{
	}

	public abstract class AbstractViewContent : IViewContent
	{
		public Control Control { get; protected set; }
		public IWorkbenchWindow WorkbenchWindow { get; set; }
		public string TitleName { get; protected set; }
	}

	public static class WorkbenchSingleton
	{
		private static Workbench workbench;

		/// <summary>Made on first use, once the add-in tree is loaded.</summary>
		public static Workbench Workbench
		{
			get { return workbench ?? (workbench = new Workbench()); }
		}
	}

	public class Workbench : Form
	{
		public readonly List<IViewContent> ViewContentCollection = new List<IViewContent>();
		private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

		public Workbench()
		{
			Text = "NetView";
			Width = 1100;
			Height = 750;
			Controls.Add(tabs);
			Controls.Add(AddInTree.Build(new MenuStrip(), this, "/Galnolio/Workbench/MainMenu"));
		}

		public void ShowView(IViewContent content)
		{
			WorkbenchWindow window = new WorkbenchWindow { Text = content.TitleName };
			content.Control.Dock = DockStyle.Fill;
			window.Controls.Add(content.Control);
			tabs.TabPages.Add(window);
			content.WorkbenchWindow = window;
			ViewContentCollection.Add(content);
			window.SelectWindow();
		}
	}

	public class WorkbenchWindow : TabPage, IWorkbenchWindow
	{
		public void SelectWindow()
		{
			((TabControl)Parent).SelectedTab = this;
		}
	}
}
