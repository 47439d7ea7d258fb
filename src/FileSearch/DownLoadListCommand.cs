/*
 * Connects the download list's toolbar and menu to its control. The condition evaluators decide
 * whether buttons are enabled by reading the selected items of the DownLoadNewControl's ListView,
 * whose tags are DownloadState objects. Each command passes the user's action on to the matching
 * DownLoadNewControl method, reaching it through the command's Owner. Every class here casts the
 * caller or owner to DownLoadNewControl.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// Only the first selected item decides: Start is enabled when that item is in the Stop state,
    /// whatever the other selected items are.
    /// </summary>
    public class StartConditionEvaluator : IConditionEvaluator
    {
        //用于控制开始按钮的可用性
        public bool IsValid(object caller, Condition condition)
        {
            ListView listView = (caller as DownLoadNewControl).ListView;
   
            if (listView.SelectedItems.Count > 0 )
            {
                if(  (listView.SelectedItems[0].Tag as DownloadState).DownLoadingState == DownLoadingState.Stop)
                return true;
            }
            return false;

        }
    }


    /// <summary>
    /// Also decided by the first selected item alone: enabled when it is neither stopped nor
    /// already downloaded, that is, while it is still in progress.
    /// </summary>
    public class StopConditionEvaluator : IConditionEvaluator
    {
        //用于控制暂停按钮的可用性
        public bool IsValid(object caller, Condition condition)
        {
            ListView listView = (caller as DownLoadNewControl).ListView;

            if (listView.SelectedItems.Count > 0)
            {
                if ((listView.SelectedItems[0].Tag as DownloadState).DownLoadingState != DownLoadingState.Stop &&
                    (listView.SelectedItems[0].Tag as DownloadState).DownLoadingState != DownLoadingState.Downloaded)
                    return true;
            }
            return false;

        }
    }

    /// <summary>
    /// True whenever at least one row is selected, regardless of its download state.
    /// </summary>
    public class HasItemConditionEvaluator : IConditionEvaluator
    {
        //用于判断是否有选中项
        public bool IsValid(object caller, Condition condition)
        {
            ListView listView = (caller as DownLoadNewControl).ListView;

            if (listView.SelectedItems.Count > 0)
            {
                return true;
            }
            return false;

        }
    }

    /// <summary>
    /// Enabled only when every selected item is Downloaded; a single unfinished item or an empty
    /// selection gives false.
    /// </summary>
    public class DownloadedConditionEvaluator : IConditionEvaluator
    {
        //用于判断选中项是否均已下载完成
        public bool IsValid(object caller, Condition condition)
        {
            ListView listView = (caller as DownLoadNewControl).ListView;

            if (listView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem lv in listView.SelectedItems)
                {
                    if((lv.Tag as DownloadState).DownLoadingState != DownLoadingState.Downloaded)
                        return false;
                }
                return true;
            }
            return false;

        }
    }

    public class DownloadConfigureCommand : AbstractMenuCommand
    {
        
        public override void Run()
        {
            // Shown modally, so the command returns only after the configuration dialog is closed.
            DownloadConfigure dc = new DownloadConfigure();
            dc.ShowDialog();
        }

    }

    public class DownloadStartCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            // Start, Stop and the other commands below act on the control's own selection, so the
            // evaluators above decide when they can be invoked.
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            //找到选中的组建将其启动
            c.Start();

        }
    }

    public class DownloadStopCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            //找到选中的组建将其暂停
            c.Stop();

        }
    }

    public class DownloadStartAllCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            //找到所有的组建将其启动
            c.StartAll();
        }
    }

    public class DownloadStopAllCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            //找到所有的组建将其暂停
            c.StopAll();
        }
    }
    public class DeleteCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            c.Delete();
        }
    }
    public class DownloadPlayFileCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            c.PlayFile();
        }
    }
    public class DownloadTransAviCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            c.TransAvi();
        }
      
    }
    public class DownloadOpenDirectoryCommand : AbstractMenuCommand
    {
        public override void Run ()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;

            c.OpenDirectory();
        }
    }
    public class DownloadMergeFileCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            DownLoadNewControl c = this.Owner as DownLoadNewControl;
            c.MergeFile();
        }
    }
}
