// Stand-in for the renderer: TORTAVIA.NetView.UI.NetViewPlayer and VideoPlayer (ISinglePlayer, play state,
// AVI converter). It decodes nothing: it keeps and shows the play state, writes a blank picture and wraps a file as AVI.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VideoPlayer;

namespace VideoPlayer
{
	public enum PlayerPlayState { Stop, Play, Pause }

	public class PlayParas
	{
		public string FileName { get; set; }
		public PlayerPlayState PlayState { get; set; }
		public bool IsSoundOpen { get; set; }
		public bool IsRecord { get; set; }
		public bool IsZoomIn { get; set; }
		public int Position { get; set; }
		public double Speed { get; set; } = 1;
	}

	public interface ISinglePlayer
	{
		PlayParas PlayParas { get; }
		void Play();
		void Pause();
		void Stop();
		void Record(bool start);
		void GetPictrue();
		void SpeedDown();
		void SpeedFast();
		void Sound(bool open);
	}

	public static class AviConverter
	{
		/// <summary>Writes the file's stream into a RIFF AVI container.</summary>
		public static void Convert(string source, string aviFile)
		{
			byte[] data = File.ReadAllBytes(source);
			using (BinaryWriter writer = new BinaryWriter(File.Create(aviFile), Encoding.ASCII))
			{
				writer.Write("RIFF".ToCharArray());
				writer.Write(data.Length + 4);
				writer.Write("AVI ".ToCharArray());
				writer.Write(data);
			}
		}
	}
}

namespace TORTAVIA.NetView.UI
{
	public class NetViewPlayer : UserControl, ISinglePlayer
	{
		private readonly PlayParas playParas = new PlayParas();
		private readonly Label stateBar = new Label { Dock = DockStyle.Bottom };
		private bool isShowStateBar = true;

		/// <summary>The black picture area with a state bar at its foot.</summary>
		public NetViewPlayer()
		{
			BackColor = Color.Black;
			ForeColor = Color.White;
			Controls.Add(stateBar);
		}

		public NetViewPlayer ViewPlayer { get { return this; } }

		public bool IsShowStateBar
		{
			get { return isShowStateBar; }
			set { isShowStateBar = stateBar.Visible = value; }
		}

		public PlayParas PlayParas { get { return playParas; } }

		public void Play() { playParas.PlayState = PlayerPlayState.Play; Show(); }
		public void Pause() { playParas.PlayState = PlayerPlayState.Pause; Show(); }
		public void Stop() { playParas.PlayState = PlayerPlayState.Stop; playParas.Position = 0; Show(); }
		public void Record(bool start) { playParas.IsRecord = start; Show(); }
		public void SpeedDown() { playParas.Speed /= 2; Show(); }
		public void SpeedFast() { playParas.Speed *= 2; Show(); }
		public void Sound(bool open) { playParas.IsSoundOpen = open; Show(); }
		public void ZoomIn(bool zoom) { playParas.IsZoomIn = zoom; Show(); }
		public void PlayForwardOrBack(int seconds) { playParas.Position = Math.Max(0, playParas.Position + seconds); Show(); }

		public void GetPictrue()
		{
			using (Bitmap picture = new Bitmap(352, 288))
				picture.Save(Path.ChangeExtension(playParas.FileName, ".bmp"));
		}

		private new void Show()
		{
			stateBar.Text = string.Format("{0}  {1}  {2} s  x{3}  sound {4}  record {5}  zoom {6}",
				playParas.FileName, playParas.PlayState, playParas.Position, playParas.Speed,
				playParas.IsSoundOpen, playParas.IsRecord, playParas.IsZoomIn);
		}
	}
}
