/*
 * Queues the selected file search results for download. With one row selected, the user picks a
 * .zv file name, defaulting to the row's first column; with several, the user picks a folder and
 * each file is saved there under its own name. In both cases invalid file-name characters are
 * replaced, and each file is wrapped in a new DownloadState added to the shared StaticCollection.
 * Any exception is shown to the user as an error message.
 */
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
                // The view, its list control and the ListView are reached through the
                // FileSearchViewContent singleton.
                FileSearchControl control = (FileSearchViewContent.Instance.Control as FileSearchControl);
                FileSearchListView fileSearchListView = control.fileSearchListView;

                ListView listView = fileSearchListView.listView1;

                if (listView.SelectedItems.Count == 0)
                {
                    return;
                }
                else if (listView.SelectedItems.Count == 1)
                {
                    SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                    saveFileDialog1.Filter = "ZV(*.zv)|*.zv";
                    saveFileDialog1.FilterIndex = 1;
                    // The default name comes from the displayed text of the first column, with
                    // invalid characters replaced so the dialog accepts it.
                    saveFileDialog1.FileName =
                        PathAndNameValid.ReplaceFileName(listView.SelectedItems[0].SubItems[0].Text);

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        FileForDownLoadAndPlay downLoad = listView.SelectedItems[0].Tag as FileForDownLoadAndPlay;
                        // Nothing is queued when the dialog is cancelled; otherwise the chosen
                        // path is stored on the file before it is queued.
                        downLoad.DownLoadPath = saveFileDialog1.FileName;
                        DownloadState ds = new DownloadState();
                        ds.FileDetail = downLoad;
                        StaticCollection.Instance.Collection.Add(ds);
                    }
                }
                else if (listView.SelectedItems.Count > 1)
                {
                    FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        foreach (ListViewItem listViewItem in listView.SelectedItems)
                        {
                            FileForDownLoadAndPlay downLoad = listViewItem.Tag as FileForDownLoadAndPlay;
                            // Example: folder C:\Out and FileName cam:1 give C:\Out\cam-1, because
                            // ':' is not allowed in a Windows file name.
                            downLoad.DownLoadPath = System.IO.Path.Combine(folderBrowserDialog.SelectedPath, PathAndNameValid.ReplaceFileName(downLoad.FileName));
                            DownloadState ds = new DownloadState();
                            ds.FileDetail = downLoad;
                            StaticCollection.Instance.Collection.Add(ds);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; the command ends after showing the message.
                MessageService.ShowError(ex.Message);
            }
        }
    }
}
