/*
 * Builds the device tree used by the alarm search and reports which devices the user has checked.
 * Init fills the tree with offices, their encoders, and the devices linked under each encoder,
 * then turns on checkboxes and attaches a search box. GetSelectDevices scans the checked nodes and
 * fills three per-type counters, which IsSameType then compares with the total to decide whether
 * the selection is all one kind. A UI timer refreshes the toolbar every 500 ms so its enabled
 * state follows the current checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Module.Collection;

namespace SearchAddIns.AlarmSearch
{
    public class TreeViewControl : AbstractTreeViewControl
    {

        private ToolStrip toolStrip = new ToolStrip();
        /// <summary>
        /// Rewritten each time IsSameType is read; BelongType returns whatever the last read left,
        /// or whatever a caller set through its setter.
        /// </summary>
        private bool m_IsSameType = true;
        private Type m_BelongType;
        /// <summary>
        /// These three counters are zeroed and refilled by every GetSelectDevices call, so they
        /// describe only the most recent scan of the tree.
        /// </summary>
        private int EncoderCount;
        private int CameraCount;
        private int DICount;

        public TreeViewControl()
		{
            // A Windows Forms timer raises Tick on the UI thread, so UpdateState can touch
            // controls; the toolbar is recomputed twice a second regardless of user activity.
            Timer timer = new Timer();
            timer.Interval = 500;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
		}

        private void timer_Tick(object sender, EventArgs e)
        {
            //树控件和工具条状态
            UpdateState();
        }
        public TreeView TreeView
        {
            get { return treeView; }
        }

        protected override string ToolBarsPath
        {
            get { return "/Galnolio/Workbench/AlarmSearch/DeviceTree/ToolBars"; }
        }

        protected override string ContextMenuPath
        {
            get { return "/Galnolio/Workbench/AlarmSearch/DeviceTree/ContextMenu"; }
        }

        protected override void Init()
		{
			base.Init();

            // The fill comes first because the following steps select Nodes[0], which needs at
            // least one top-level node, and then switch on checkboxes and build the search box
            // over the finished tree.
            FillTreeView(treeView);

            //首节点被选中
            treeView.SelectedNode = treeView.Nodes[0];

            //设置树控件的CheckBoxes
            treeView.CheckBoxes = true;

            //构建搜索条
            new TreeViewSearchBox(treeView);
        }

        //得到所有选中设备
        public IDNameCollection<Device> GetSelectDevices()
        {
            // Reset before the scan so the counts match the collection returned; IsSameType
            // depends on this.
            EncoderCount = 0;
            CameraCount = 0;
            DICount = 0;
            IDNameCollection<Device> selectDevices = new IDNameCollection<Device>();
            IList<TreeNode> allNodes = TreeViewHelper.GetAllNodes(treeView);
            foreach (TreeNode tn in allNodes)
            {
                // Only checked nodes whose tag is a Device count, so checked office nodes
                // contribute nothing to the result or the counters.
                if (tn.Checked && tn.Tag is Device)
                {
                    Device item = tn.Tag as Device;
                    selectDevices.Add(item);
                    //检查类型
                    if (tn.Tag is EncoderDevice)
                    {
                        EncoderCount++;
                    }

                    // The type checks are separate ifs, not else-ifs, so a device that matches
                    // more than one of these types is counted in each matching counter.
                    if (tn.Tag is CameraDevice)
                    {
                        CameraCount++;
                    }

                    if (tn.Tag is DIDevice)
                    {
                        DICount++;
                    }
                }
            }
            return selectDevices;
        }


        public bool IsSameType
        {
            get
            {
                // Example: two cameras and one encoder checked gives count 3, CameraCount 2,
                // EncoderCount 1; no counter equals 3, so the result is false and BelongType
                // becomes null.
                int count = GetSelectDevices().Count;
                if (count == 0)
                {
                    // With nothing checked the result is false and m_BelongType is not touched, so
                    // BelongType still holds the type from an earlier read.
                    m_IsSameType = false;
                    return m_IsSameType;
                }
                // Tested in the order encoder, camera, DI; the first counter equal to the total
                // sets BelongType to that device type.
                if (count == EncoderCount)
                {
                    m_IsSameType = true;
                    m_BelongType = typeof(EncoderDevice);
                }
                else if (count == CameraCount)
                {
                    m_IsSameType = true;
                    m_BelongType = typeof(CameraDevice);
                }
                else if (count == DICount)
                {
                    m_IsSameType = true;
                    m_BelongType = typeof(DIDevice);
                }
                else
                {
                    m_IsSameType = false;
                    m_BelongType = null;
                }
                return m_IsSameType;
            }
        }

        public Type BelongType
        {
            get { return m_BelongType; }
            set { m_BelongType = value; }
        }

        private void FillTreeView(TreeView tv)
        {
            // The office hierarchy is built first; the loop below then prunes offices without
            // devices and hangs encoder and child-device nodes under the remaining ones.
            TreeViewHelper.FillOfficeTree(tv, null);
            // BeginUpdate and EndUpdate bracket the many node additions and removals so the
            // control does not repaint after each one.
            tv.BeginUpdate();
            IList<TreeNode> allNodes = TreeViewHelper.GetAllNodes(tv);
            foreach (TreeNode tn in allNodes)
            {
                Office office = tn.Tag as Office;

                IDNameCollection<SubItem> encoderDevices =
                    ModuleManagerHelper.GetItems(office, typeof(EncoderDevice));
                IDNameCollection<SubItem> cameraDevices =
                    ModuleManagerHelper.GetItems(office, typeof(CameraDevice));
                IDNameCollection<SubItem> dIDevices =
                        ModuleManagerHelper.GetItems(office, typeof(DIDevice));
                // Encoders, cameras and DI devices all count toward keeping an office, so an
                // office with only cameras stays in the tree even though the loop below adds nodes
                // only for encoders.
                int count = encoderDevices.Count + cameraDevices.Count + dIDevices.Count;
                if (count == 0)
                {
                    // Offices with no such devices are removed, except the root office, which is
                    // always kept.
                    if (office != ModuleManager.Instance.RootOffice)
                        tn.Remove();
                    continue;
                }

                // Only encoders become direct children of an office node; other devices appear
                // only as children of an encoder through its master relations.
                ICollection<EncoderDevice> devices = office.Items.GetItems<EncoderDevice>();

                foreach (EncoderDevice cur in devices)
                {
                    TreeNode encoderNode = tn.Nodes.Add(cur.Name);
                    encoderNode.Tag = cur;
                    //  设置树节点的ImageIndex属性关联的ImageList控件对应的图片
                    encoderNode.ImageIndex = ImageListHelper.GetImageIndex16X16(cur.GetType());
                    encoderNode.SelectedImageIndex = encoderNode.ImageIndex;


                    //加入子节点 摄像机
                    ICollection<MasterRelation> relations = cur.Children.GetItems<MasterRelation>();
                    // Each related child device is added under the encoder only if it is not a DO
                    // device, implements IAuthorityControl and has the Query permission; anything
                    // else is left out of the tree.
                    foreach (MasterRelation r in relations)
                    {
                        Device dev = r.ChildDevice;
                        //非DO设备
                        if (!(dev is DODevice))
                        {
                            //具有权限
                            if (dev is IAuthorityControl)
                            {
                                IAuthorityControl authorityControl = dev as IAuthorityControl;
                                if (authorityControl != null && authorityControl.Permission[Permission.Query])
                                {
                                    TreeNode deviceNode = encoderNode.Nodes.Add(dev.Name);
                                    deviceNode.Tag = dev;
                                    //  设置树节点的ImageIndex属性关联的ImageList控件对应的图片
                                    deviceNode.ImageIndex = ImageListHelper.GetImageIndex16X16(dev.GetType());
                                    deviceNode.SelectedImageIndex = deviceNode.ImageIndex;
                                }
                            }
                        }
                    }
                }
            }
            tv.EndUpdate();
        }

        public void SetTreeNodeByTag(SubItem si)
        {
            // Looks up the node whose Tag matches the given item; when none is found nothing
            // changes, otherwise the node is expanded and selected.
            TreeNode tn = TreeViewHelper.GetNodeByTag(treeView, si);
            if (tn != null)
            {
                tn.Expand();
                treeView.SelectedNode = tn;
            }
        }

        public void UpdateState()
        {
            // Called by the timer and available to callers that need the toolbar refreshed
            // immediately.
            UpdateToolbar();
        }
    }
}
