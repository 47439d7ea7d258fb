/*
 * Opens the report search view once the user is logged in. The constructor registers the add-in's
 * string resources only once, using a shared flag. Run brings an existing report view to the
 * front, or creates one, shows it, resets its report viewer and initializes its control.
 */
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace SearchAddIns
{
    class ReportSearchCommand : AbstractMenuCommand
    {
        public ReportSearchCommand()
        {
            if (!(JudgeResourceRegistered.Instance.Registered))
            {
                ResourceService.RegisterStrings("SearchAddIns.StringResources",
                   typeof(ReportSearchCommand).Assembly);
                JudgeResourceRegistered.Instance.Registered = true;
            }
        }
        public override void Run()
        {
            LoginState state = ModuleManager.Instance.Context.LoginState;
            // When not logged in, the command does nothing.
            if (state == LoginState.Logined)
            {
                foreach (ICSharpCode.SharpDevelop.Gui.IViewContent viewContent in
                    ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ViewContentCollection)
                {
                    // If a report view is already open it is activated and no second view is
                    // created.
                    if (viewContent is SearchAddIns.ReportSearch.ReportSearchViewContent)
                    {
                        viewContent.WorkbenchWindow.SelectWindow();
                        return;
                    }
                }

                // The new object is not kept here; the view that is shown, reset and initialized
                // is read back through ReportSearchViewContent.Instance.
                new SearchAddIns.ReportSearch.ReportSearchViewContent();
                ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.ShowView(SearchAddIns.ReportSearch.ReportSearchViewContent.Instance);
                (SearchAddIns.ReportSearch.ReportSearchViewContent.Instance.Control as SearchAddIns.ReportSearch.ReportSearchControl).reportSearchUserControl1.reportViewer1.Reset();
                (SearchAddIns.ReportSearch.ReportSearchViewContent.Instance.Control as SearchAddIns.ReportSearch.ReportSearchControl).Init();
            } 
        }
    }
}
