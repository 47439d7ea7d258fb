// Stand-in for TORTAVIA.NetView.Utility (.Base): the client's tree view base control and its helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Utility.Base
{
	/// <summary>A tree with a toolbar and a context menu from the add-in tree; Init runs on construction.</summary>
	public abstract class AbstractTreeViewControl : UserControl
	{
		protected TreeView treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
		private ToolStrip toolBar;

		protected abstract string ToolBarsPath { get; }
		protected abstract string ContextMenuPath { get; }

		protected AbstractTreeViewControl()
		{
			Init();
		}

		protected virtual void Init()
		{
			Controls.Add(treeView);
			toolBar = AddInTree.Build(new ToolStrip(), this, ToolBarsPath);
			Controls.Add(toolBar);
			treeView.ContextMenuStrip = AddInTree.Build(new ContextMenuStrip(), this, ContextMenuPath);
		}

		protected void UpdateToolbar()
		{
			AddInTree.Update(toolBar.Items);
		}
	}
}

namespace TORTAVIA.NetView.Utility
{
	/// <summary>A box above the tree that selects the first node containing the typed text.</summary>
	public class TreeViewSearchBox : TextBox
	{
		public TreeViewSearchBox(TreeView tree)
		{
			Dock = DockStyle.Top;
			tree.Parent.Controls.Add(this);
			TextChanged += delegate
			{
				tree.SelectedNode = TreeViewHelper.GetAllNodes(tree).FirstOrDefault(n => Text != "" && n.Text.Contains(Text)) ?? tree.SelectedNode;
			};
		}
	}

	public static class TreeViewHelper
	{
		public static IList<TreeNode> GetAllNodes(TreeView tree)
		{
			return All(tree.Nodes).ToList();
		}

		private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
		}

		/// <summary>Fills the tree with an office (the root office when null) and its sub-offices.</summary>
		public static void FillOfficeTree(TreeView tree, Office office)
		{
			tree.Nodes.Clear();
			tree.Nodes.Add(OfficeNode(office ?? ModuleManager.Instance.RootOffice));
			tree.ExpandAll();
		}

		private static TreeNode OfficeNode(Office office)
		{
			return new TreeNode(office.Name, office.Items.GetItems<Office>().Select(OfficeNode).ToArray()) { Tag = office };
		}

		public static TreeNode GetNodeByTag(TreeView tree, object tag)
		{
			return GetAllNodes(tree).FirstOrDefault(n => n.Tag == tag);
		}
	}

	public static class ImageListHelper
	{
		private static readonly List<Type> types = new List<Type>();

		/// <summary>The index of a type's 16x16 image.</summary>
		public static int GetImageIndex16X16(Type type)
		{
			if (!types.Contains(type))
				types.Add(type);
			return types.IndexOf(type);
		}
	}
}
