// Stand-in for ICSharpCode.Core, the add-in core of the SharpDevelop-style host: commands, condition
// evaluators, string resources, messages and a small add-in tree that reads an .addin file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

namespace ICSharpCode.Core
{
	public abstract class AbstractMenuCommand
	{
		public object Owner { get; set; }
		public abstract void Run();
	}

	public interface IConditionEvaluator
	{
		bool IsValid(object caller, Condition condition);
	}

	/// <summary>A guard of the add-in tree: Condition (all evaluators true), Or (any), Not (none).</summary>
	public class Condition
	{
		public string Name { get; private set; }
		private readonly string[] evaluatorNames;

		public Condition(XmlElement element)
		{
			Name = element.Name;
			// This stub splits the name attribute at commas into several evaluators; in
			// ICSharpCode.Core a Condition names a single evaluator, and And, Or and Not wrap
			// child conditions.
			evaluatorNames = element.GetAttribute("name").Split(',');
		}

		public bool IsValid(object caller)
		{
			int valid = evaluatorNames.Count(n => AddInTree.Evaluators[n].IsValid(caller, this));
			return Name == "Or" ? valid > 0 : Name == "Not" ? valid == 0 : valid == evaluatorNames.Length;
		}
	}

	public static class AddInTree
	{
		public static readonly Dictionary<string, IConditionEvaluator> Evaluators = new Dictionary<string, IConditionEvaluator>();
		private static readonly Dictionary<string, XmlElement> paths = new Dictionary<string, XmlElement>();
		private static readonly List<Assembly> assemblies = new List<Assembly>();

		public static void Load(string fileName)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			foreach (XmlElement import in doc.SelectNodes("//Import"))
			{
				Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fileName)), import.GetAttribute("assembly")));
				assemblies.Add(assembly);
				foreach (XmlElement e in import.SelectNodes("ConditionEvaluator"))
					Evaluators[e.GetAttribute("name")] = (IConditionEvaluator)Create(e.GetAttribute("class"));
			}
			foreach (XmlElement path in doc.SelectNodes("//Path"))
				paths[path.GetAttribute("name")] = path;
		}

		private static object Create(string className)
		{
			Type type = assemblies.Select(a => a.GetType(className)).First(t => t != null);
			return Activator.CreateInstance(type, true);
		}

		/// <summary>Fills a menu strip, toolbar or context menu with the items of a path, for an owner.</summary>
		public static T Build<T>(T strip, object owner, string path) where T : ToolStrip
		{
			XmlElement node;
			if (paths.TryGetValue(path, out node))
				AddItems(strip.Items, node, owner, new Condition[0]);
			Update(strip.Items);
			return strip;
		}

		private static void AddItems(ToolStripItemCollection items, XmlElement node, object owner, Condition[] guards)
		{
			foreach (XmlElement e in node.ChildNodes.OfType<XmlElement>())
			{
				if (e.Name != "MenuItem" && e.Name != "ToolbarItem")
				{
					AddItems(items, e, owner, guards.Concat(new[] { new Condition(e) }).ToArray());
					continue;
				}
				ToolStripItem item = e.Name == "MenuItem" ? new ToolStripMenuItem(e.GetAttribute("label")) : (ToolStripItem)new ToolStripButton(e.GetAttribute("label"));
				item.Name = e.GetAttribute("id");
				item.Tag = (Func<bool>)(() => guards.All(g => g.IsValid(owner)));
				string className = e.GetAttribute("class");
				if (className != "")
					item.Click += delegate
					{
						AbstractMenuCommand command = (AbstractMenuCommand)Create(className);
						command.Owner = owner;
						command.Run();
						if (item.Owner != null) Update(item.Owner.Items);
					};
				if (item is ToolStripMenuItem)
					AddItems(((ToolStripMenuItem)item).DropDownItems, e, owner, guards);
				items.Add(item);
			}
		}

		/// <summary>Enables each item by its conditions.</summary>
		public static void Update(ToolStripItemCollection items)
		{
			foreach (ToolStripItem item in items)
			{
				item.Enabled = ((Func<bool>)item.Tag)();
				if (item is ToolStripMenuItem) Update(((ToolStripMenuItem)item).DropDownItems);
			}
		}
	}

	public static class ResourceService
	{
		private static readonly List<ResourceManager> managers = new List<ResourceManager>();

		public static void RegisterStrings(string baseResourceName, Assembly assembly)
		{
			managers.Add(new ResourceManager(baseResourceName, assembly));
		}

		public static string GetString(string name)
		{
			// An unknown name gives back the name itself in this stub, unlike ICSharpCode.Core,
			// which throws ResourceNotFoundException.
			return managers.Select(m => m.GetString(name)).FirstOrDefault(s => s != null) ?? name;
		}
	}

	public static class MessageService
	{
		public static void ShowError(string message)
		{
			if (Application.OpenForms.Count > 0)
				MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			else
				Console.Error.WriteLine(message);
		}
	}
}
