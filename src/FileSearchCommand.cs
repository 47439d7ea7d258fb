/*
 * Menu command that opens the file search view. The constructor registers the string resources
 * only once, guarded by a shared flag. Run does nothing unless the user is logged in; otherwise it
 * brings an existing FileSearchViewContent window to the front, or creates one and shows the
 * static Instance.
 */
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace SearchAddIns
{
	class FileSearchCommand : AbstractMenuCommand
	{
		public FileSearchCommand()
		{
			if (!(JudgeResourceRegistered.Instance.Registered))
			{
				ResourceService.RegisterStrings("SearchAddIns.StringResources",
				   typeof(FileSearchCommand).Assembly);
				JudgeResourceRegistered.Instance.Registered = true;
			}
		}
		public override void Run()
		{
			LoginState state = ModuleManager.Instance.Context.LoginState;
			if (state == LoginState.Logined)
			{
				foreach (ICSharpCode.SharpDevelop.Gui.IViewContent viewContent in
					ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection)
				{
					if (viewContent is SearchAddIns.FileSearch.FileSearchViewContent)
					{
						viewContent.WorkbenchWindow.SelectWindow();
						return;
					}
				}

				new SearchAddIns.FileSearch.FileSearchViewContent();
				ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ShowView(SearchAddIns.FileSearch.FileSearchViewContent.Instance);
			}
		}
	}
}
