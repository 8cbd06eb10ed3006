// Stand-in for the console SDK's audio: sounds and music open their files, and their players
// print one line naming the file when they play or stop.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Audio
{
	public class Sound : IDisposable
	{
		private string name;

		public Sound(string fileName)
		{
			File.ReadAllBytes(fileName);
			name = Path.GetFileName(fileName);
		}

		public SoundPlayer CreatePlayer()
		{
			return new SoundPlayer(name);
		}

		public void Dispose() { }
	}

	public class SoundPlayer : IDisposable
	{
		private string name;

		internal SoundPlayer(string name)
		{
			this.name = name;
		}

		public void Play()
		{
			Console.WriteLine("sound play " + name);
		}

		public void Dispose() { }
	}

	public class Bgm : IDisposable
	{
		private string name;

		public Bgm(string fileName)
		{
			File.ReadAllBytes(fileName);
			name = Path.GetFileName(fileName);
		}

		public BgmPlayer CreatePlayer()
		{
			return new BgmPlayer(name);
		}

		public void Dispose() { }
	}

	public class BgmPlayer : IDisposable
	{
		private string name;

		public bool Loop;
		public float Volume;

		internal BgmPlayer(string name)
		{
			this.name = name;
		}

		public void Play()
		{
			Console.WriteLine("bgm play " + name + (Loop ? " loop" : ""));
		}

		public void Stop()
		{
			Console.WriteLine("bgm stop " + name);
		}

		public void Dispose() { }
	}
}
