using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelvaDex.Tests
{
	/// <summary>
	/// Runs the game as AppMain does, with a script for the stand-in device on Console.In and what
	/// it prints captured.
	/// </summary>
	static class Game
	{
		public const string Boot = "wait 130\n";
		public const string Continue = "tap 480 320\n";
		public const string Enemy0 = "tap 480 88\nwait 70\n";

		public static GameCore Core
		{
			get { return GameCore.GetInstance(); }
		}

		public static string Start(string script)
		{
			AppMain.Initialize();
			return Play(script);
		}

		public static string Play(string script)
		{
			ScriptReader input = new ScriptReader(script);
			StringWriter output = new StringWriter();
			TextWriter stdout = Console.Out;
			Console.SetIn(input);
			Console.SetOut(output);
			try
			{
				while (!input.ended)
				{
					AppMain.Update();
					AppMain.Render();
				}
			}
			finally
			{
				Console.SetOut(stdout);
			}
			return output.ToString();
		}

		// Saves values from slot 0 on, as GameCore lays them out: enemy i at 16 * i.
		public static void Save(params int[] values)
		{
			File.Delete("/Documents/storage_.dat");
			Storage storage = new Storage(8 * 16);
			for (int i = 0; i < values.Length; i++)
			{
				storage.SetData(i, values[i]);
			}
			storage.Write();
		}

		public static int Count(string output, string line)
		{
			return output.Split('\n').Count(l => l == line);
		}

		class ScriptReader : StringReader
		{
			public bool ended;

			public ScriptReader(string script) : base(script)
			{
			}

			public override string ReadLine()
			{
				string line = base.ReadLine();
				ended = line == null;
				return line;
			}
		}
	}
}
