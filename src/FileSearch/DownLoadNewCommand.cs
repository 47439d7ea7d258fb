using System;
using ICSharpCode.Core;
using System.Windows.Forms;
using SearchAddIns.FileSearch;
using ICSharpCode.SharpDevelop.Gui;

namespace SearchAddIns.FileSearch
{
    class DownLoadNewCommand : AbstractMenuCommand
    {
 
        public override void Run()
        {
            try
            {
                FileSearchControl Control = (FileSearchViewContent.Instance.Control as FileSearchControl);
                FileSearchListView listview = Control.fileSearchListView;

                ListView ListView1 = listview.listView1;

                if (ListView1.SelectedItems.Count == 0)
                {
                    return;
                }
                else if (ListView1.SelectedItems.Count == 1)
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "ZV(*.zv)|*.zv";
                    saveFileDialog1.FilterIndex = 1;
                    saveFileDialog1.FileName =
                        PathAndNameValid.ReplaceFileName(ListView1.SelectedItems[0].SubItems[0].Text);

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        FileForDownLoadAndPlay downLoad = ListView1.SelectedItems[0].Tag as FileForDownLoadAndPlay;
                        downLoad.DownLoadPath = saveFileDialog1.FileName;
                        DownloadState ds = new DownloadState();
                        ds.FileDetail = downLoad;
                        StaticCollection.Instance.Collection.Add(ds);
                    }
                }
                else if (ListView1.SelectedItems.Count > 1)
                {
                    FolderBrowserDialog f = new FolderBrowserDialog();
                    if (f.ShowDialog() == DialogResult.OK)
                    {
                        foreach (ListViewItem listViewItem in ListView1.SelectedItems)
                        {
                            FileForDownLoadAndPlay downLoad = listViewItem.Tag as FileForDownLoadAndPlay;
                            downLoad.DownLoadPath = System.IO.Path.Combine(f.SelectedPath, PathAndNameValid.ReplaceFileName(downLoad.FileName));
                            DownloadState ds = new DownloadState();
                            ds.FileDetail = downLoad;
                            StaticCollection.Instance.Collection.Add(ds);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex.Message);
            }
        }
    }
}
