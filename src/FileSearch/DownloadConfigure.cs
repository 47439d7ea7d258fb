/*
 * A dialog edits a static limit on how many files download at once, which starts at 3. The number
 * box opens at the current value. The value is written back only when the form closes with OK.
 */
using System.Windows.Forms;
using ICSharpCode.Core;

namespace SearchAddIns.FileSearch
{
	/// <summary>下载设置对话框</summary>
	public class DownloadConfigure : Form
	{
		/// <summary>
		/// Because the field is static, every dialog instance shares it, and it is lost when the
		/// process ends.
		/// </summary>
		private static int m_MaxDownLoadCount = 3;
		/// <summary>同时下载的文件数（保存在内存中）</summary>
		public static int MaxDownLoadCount
		{
			get { return m_MaxDownLoadCount; }
			set { m_MaxDownLoadCount = value; }
		}

		private NumericUpDown countUpDown = new NumericUpDown();

		public DownloadConfigure()
		{
			this.Text = ResourceService.GetString("SearchAddIns.DownloadConfigure");
			this.ClientSize = new System.Drawing.Size(300, 70);
			// A minimum of 1 stops the limit being set to zero. The maximum stays at the
			// NumericUpDown default of 100.
			this.countUpDown.Minimum = 1;
			// If MaxDownLoadCount was set outside the box's range, this assignment throws
			// ArgumentOutOfRangeException.
			this.countUpDown.Value = m_MaxDownLoadCount;
			Label label = new Label();
			label.Text = ResourceService.GetString("SearchAddIns.MaxDownLoadCount");
			label.AutoSize = true;
			Button okButton = new Button();
			okButton.Text = ResourceService.GetString("SearchAddIns.OK");
			// Clicking OK or pressing Enter sets DialogResult to OK and closes the form. Closing
			// the form any other way leaves a different result, so nothing is saved.
			okButton.DialogResult = DialogResult.OK;
			this.AcceptButton = okButton;
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.Controls.AddRange(new Control[] { label, this.countUpDown, okButton });
			this.Controls.Add(panel);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			//确定时保存设置
			if (this.DialogResult == DialogResult.OK)
			{
				m_MaxDownLoadCount = (int)this.countUpDown.Value;
			}
			base.OnFormClosed(e);
		}
	}
}
