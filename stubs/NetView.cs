// Stand-in for the NetView client's start: signs in, builds a small organisation and its server data,
// loads SearchAddIns.addin and runs the workbench.
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;

namespace NetView
{
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Start();
			Application.Run(WorkbenchSingleton.Workbench);
		}

		public static void Start()
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			// 与 Windows 一样，程序目录中的 explorer.exe 可被找到
			Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
			ModuleManager.Instance.Context.Login("admin");

			DataSet data = DataService.Proxy.Data;
			data.Tables.Add("RecordFile").Columns.AddRange(new[] { new DataColumn("DeviceID", typeof(int)),
				new DataColumn("FileName"), new DataColumn("StartTime", typeof(DateTime)),
				new DataColumn("EndTime", typeof(DateTime)), new DataColumn("Size", typeof(long)) });
			data.Tables.Add("Alarm").Columns.AddRange(new[] { new DataColumn("DeviceID", typeof(int)),
				new DataColumn("Time", typeof(DateTime)), new DataColumn("Type") });
			DataService.Servers["/north"] = DataService.Proxy;

			Office root = new Office { ID = 1, Name = "Headquarters" };
			Office south = Add(root, new Office { ID = 3, Name = "South station (server offline)" });
			Office north = Add(root, new Office { ID = 2, Name = "North station" });
			Add(root, new Office { ID = 4, Name = "Depot" });
			EncoderDevice encoder = Add(south, Device(new EncoderDevice(), 20, "Encoder 2", "/south"));
			Child(encoder, new CameraDevice(), 21, "Camera 3");
			Child(encoder, new CameraDevice(), 22, "Camera 4 (no query permission)").Permission.Clear();
			encoder = Add(north, Device(new EncoderDevice(), 10, "Encoder 1", "/north"));
			Child(encoder, new CameraDevice(), 11, "Camera 1");
			Child(encoder, new CameraDevice(), 12, "Camera 2");
			Child(encoder, new DIDevice(), 13, "Door 1");
			Child(encoder, new DODevice(), 14, "Siren 1");
			ModuleManager.Instance.RootOffice = root;
			AddInTree.Load(Path.Combine(folder, "SearchAddIns.addin"));
		}

		private static T Add<T>(Office office, T item) where T : BaseItem
		{
			office.Items.Add(item);
			return item;
		}

		private static Device Child(EncoderDevice encoder, Device device, int id, string name)
		{
			encoder.Children.Add(new MasterRelation { ChildDevice = Device(device, id, name, encoder.IncludedRoute.RoutePath) });
			return device;
		}

		/// <summary>A device and its records on the server: a file every 6 hours of yesterday and today, each with an alarm an hour in.</summary>
		private static T Device<T>(T device, int id, string name, string route) where T : Device
		{
			device.ID = id;
			device.Name = name;
			device.IncludedRoute = new Route { RoutePath = route };
			device.Permission.Add(Permission.Query);
			DataSet data = DataService.Proxy.Data;
			for (int hour = -24; hour < 24; hour += 6)
			{
				DateTime start = DateTime.Today.AddHours(hour);
				data.Tables["RecordFile"].Rows.Add(id, name + start.ToString("_yyyyMMdd_HHmmss") + ".zv", start, start.AddHours(1), 100000 + id * 1000 + hour + 24);
				data.Tables["Alarm"].Rows.Add(id, start.AddHours(1), hour < 0 ? "Motion" : "Input");
			}
			return device;
		}
	}
}
