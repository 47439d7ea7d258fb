// Stand-in for TORTAVIA.NetView.Module (.Entity, .Collection, .AddIn): the client's organisation model
// (offices, devices, permissions), its sign-in state, and the add-in base command that shows what it throws.
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.Module
{
	public enum LoginState { Logouted, Logined }

	public class ModuleContext
	{
		public LoginState LoginState { get; set; }

		/// <summary>Sign-in stand-in: accepts the user as it is.</summary>
		public void Login(string user)
		{
			LoginState = LoginState.Logined;
		}
	}

	public class ModuleManager
	{
		public static readonly ModuleManager Instance = new ModuleManager();
		public readonly ModuleContext Context = new ModuleContext();
		public readonly BaseItem CenterServer = new BaseItem { ID = 1, Name = "Center" };
		public Office RootOffice { get; set; }
	}

	public static class ModuleManagerHelper
	{
		/// <summary>The office's own items of a type.</summary>
		public static IDNameCollection<SubItem> GetItems(Office office, Type type)
		{
			IDNameCollection<SubItem> items = new IDNameCollection<SubItem>();
			items.AddRange(office.Items.OfType<SubItem>().Where(type.IsInstanceOfType));
			return items;
		}
	}
}

namespace TORTAVIA.NetView.Module.Collection
{
	public class IDNameCollection<T> : List<T> where T : BaseItem
	{
		public ICollection<U> GetItems<U>()
		{
			return this.OfType<U>().ToList();
		}
	}
}

namespace TORTAVIA.NetView.Module.Entity
{
	public class BaseItem
	{
		public int ID { get; set; }
		public string Name { get; set; }
	}

	public class Route
	{
		public string RoutePath { get; set; }
	}

	public class SubItem : BaseItem
	{
		public Route IncludedRoute { get; set; }
	}

	public class Office : BaseItem
	{
		public readonly IDNameCollection<BaseItem> Items = new IDNameCollection<BaseItem>();
	}

	public enum Permission { Query }

	public class PermissionSet : HashSet<Permission>
	{
		public bool this[Permission p]
		{
			get { return Contains(p); }
		}
	}

	public interface IAuthorityControl
	{
		PermissionSet Permission { get; }
	}

	public class Device : SubItem, IAuthorityControl
	{
		public PermissionSet Permission { get; } = new PermissionSet();
	}

	public class EncoderDevice : Device
	{
		public readonly IDNameCollection<BaseItem> Children = new IDNameCollection<BaseItem>();
	}

	public class CameraDevice : Device { }

	public class DIDevice : Device { }

	public class DODevice : Device { }

	public class MasterRelation : BaseItem
	{
		public Device ChildDevice { get; set; }
	}
}

namespace TORTAVIA.NetView.AddIn
{
	public abstract class CatchedExceptionCommand : AbstractMenuCommand
	{
		public override void Run()
		{
			try
			{
				InternalRun();
			}
			catch (Exception ex)
			{
				MessageService.ShowError(ex.Message);
			}
		}

		protected abstract void InternalRun();
	}
}
