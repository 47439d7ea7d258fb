// Stand-in for TORTAVIA.NetView.Proxy: the centre server and the device servers. They answer
// "Table|DataTable.Select filter" queries from a DataSet (tables RecordFile and Alarm) and download record files.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace TORTAVIA.NetView.Proxy
{
	public class AsyncProcessCompletedEventArgs : EventArgs
	{
		public int Handler { get; set; }
		public Exception Error { get; set; }
		public string Protocol { get; set; }
		public object UserState { get; set; }
	}

	public class DataService
	{
		/// <summary>The centre server.</summary>
		public static readonly DataService Proxy = new DataService();
		/// <summary>The servers that answer, by route; any other route is not reachable.</summary>
		public static readonly Dictionary<string, DataService> Servers = new Dictionary<string, DataService>();
		private static readonly HashSet<int> pending = new HashSet<int>();
		private static int lastHandler;

		private string route;
		public DataSet Data = new DataSet();

		public static DataService GetProxy(string route)
		{
			DataService server;
			return Servers.TryGetValue(route, out server) ? server : new DataService { route = route, Data = null };
		}

		private DataSet Query(string protocol)
		{
			if (Data == null)
				throw new Exception("Server " + route + " is not reachable");
			string[] parts = protocol.Split(new[] { '|' }, 2);
			DataTable table = Data.Tables[parts[0]];
			DataSet result = new DataSet();
			result.Tables.Add(table.Clone());
			foreach (DataRow row in table.Select(parts[1]))
				result.Tables[0].ImportRow(row);
			return result;
		}

		/// <summary>Null on a bad query.</summary>
		public DataSet ProcessToDataSet(string protocol)
		{
			try
			{
				return Query(protocol);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static int Begin(out SynchronizationContext context)
		{
			context = SynchronizationContext.Current ?? new SynchronizationContext();
			lock (pending)
			{
				pending.Add(++lastHandler);
				return lastHandler;
			}
		}

		private static bool IsPending(int handler, bool end)
		{
			lock (pending)
				return end ? pending.Remove(handler) : pending.Contains(handler);
		}

		/// <summary>Answers later on the caller's synchronisation context: the DataSet's XML with its schema, or Error.</summary>
		public int AsyncProcess(int serverId, string protocol, object userState, EventHandler<AsyncProcessCompletedEventArgs> completed)
		{
			SynchronizationContext context;
			int handler = Begin(out context);
			context.Post(delegate
			{
				if (!IsPending(handler, true))
					return;
				AsyncProcessCompletedEventArgs e = new AsyncProcessCompletedEventArgs { Handler = handler, UserState = userState };
				try
				{
					StringWriter writer = new StringWriter();
					Query(protocol).WriteXml(writer, XmlWriteMode.WriteSchema);
					e.Protocol = writer.ToString();
				}
				catch (Exception ex)
				{
					e.Error = ex;
				}
				completed(this, e);
			}, null);
			return handler;
		}

		/// <summary>Downloads a record file to a path, in steps; reports progress and the end on the caller's context.</summary>
		public int DownLoadFile(string fileName, string path, object userState,
			EventHandler<ProgressChangedEventArgs> progress, EventHandler<AsyncCompletedEventArgs> completed)
		{
			SynchronizationContext context;
			int handler = Begin(out context);
			new Thread(delegate()
			{
				Exception error = null;
				try
				{
					DataRow row = Query("RecordFile|FileName = '" + fileName.Replace("'", "''") + "'").Tables[0].Rows.Cast<DataRow>().First();
					long size = Convert.ToInt64(row["Size"]), step = size / 10 + 1;
					byte[] content = Encoding.UTF8.GetBytes(fileName);
					using (FileStream stream = File.Create(path))
						for (long i = 0; i < size && IsPending(handler, false); i++)
						{
							if (i % step == 0)
							{
								int percent = (int)(i * 100 / size);
								context.Post(delegate { if (IsPending(handler, false)) progress(this, new ProgressChangedEventArgs(percent, userState)); }, null);
								Thread.Sleep(100);
							}
							stream.WriteByte(content[i % content.Length]);
						}
				}
				catch (Exception ex)
				{
					error = ex;
				}
				context.Post(delegate { completed(this, new AsyncCompletedEventArgs(error, !IsPending(handler, true), userState)); }, null);
			}) { IsBackground = true }.Start();
			return handler;
		}

		/// <summary>Stops a query, whose answer never comes, or a download, which then ends as cancelled.</summary>
		public void CancelAsync(int handler)
		{
			IsPending(handler, true);
		}
	}
}
