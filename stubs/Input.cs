// Stand-in for the console SDK's input device and system events: a script read line by line
// from Console.In, one logic step per GamePad.GetData.
//   tap X Y      touch down at screen pixel X,Y for one step, up the next
//   stick X Y N  left stick at X,Y (each -1..1) for N steps
//   enter        Enter down for one step
//   wait N       N steps with nothing
// Once the script has ended, SystemEvents.CheckEvents ends the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Enter = 1,
	}

	public struct GamePadData
	{
		public float AnalogLeftX;
		public float AnalogLeftY;
		public GamePadButtons ButtonsDown;
	}

	public enum TouchStatus { None, Down, Move, Up }

	/// <summary>
	/// X and Y run from -0.5 to 0.5 across the screen.
	/// </summary>
	public struct TouchData
	{
		public float X;
		public float Y;
		public TouchStatus Status;
	}

	public static class GamePad
	{
		public static GamePadData GetData(int deviceIndex)
		{
			InputScript.Step();
			return InputScript.gamePadData;
		}
	}

	public static class Touch
	{
		public static List<TouchData> GetData(int deviceIndex)
		{
			return InputScript.touchDataList;
		}
	}

	internal static class InputScript
	{
		internal static GamePadData gamePadData;
		internal static List<TouchData> touchDataList = new List<TouchData>();
		internal static bool ended;

		private static TextReader reader;
		private static string[] words;
		private static int stepsLeft;
		private static int stepNo;

		// Reads the next line once the current one has used its steps; a new Console.In starts over.
		internal static void Step()
		{
			if (reader != Console.In)
			{
				reader = Console.In;
				stepsLeft = 0;
				ended = false;
			}
			gamePadData = new GamePadData();
			touchDataList = new List<TouchData>();
			while (stepsLeft == 0)
			{
				string line = reader.ReadLine();
				if (line == null)
				{
					ended = true;
					return;
				}
				words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				stepNo = 0;
				if (words.Length == 0)
				{
					continue;
				}
				switch (words[0])
				{
				case "tap": stepsLeft = 2; break;
				case "enter": stepsLeft = 1; break;
				case "stick": stepsLeft = int.Parse(words[3]); break;
				case "wait": stepsLeft = int.Parse(words[1]); break;
				default: throw new FormatException("unknown input: " + line);
				}
			}
			stepsLeft--;
			switch (words[0])
			{
			case "tap":
				TouchData touchData;
				// The middle of the pixel, so that it maps back to the same pixel.
				touchData.X = (Number(1) + 0.5f) / 960f - 0.5f;
				touchData.Y = (Number(2) + 0.5f) / 544f - 0.5f;
				touchData.Status = stepNo == 0 ? TouchStatus.Down : TouchStatus.Up;
				touchDataList.Add(touchData);
				break;
			case "enter":
				gamePadData.ButtonsDown = GamePadButtons.Enter;
				break;
			case "stick":
				gamePadData.AnalogLeftX = Number(1);
				gamePadData.AnalogLeftY = Number(2);
				break;
			}
			stepNo++;
		}

		private static float Number(int index)
		{
			return float.Parse(words[index], CultureInfo.InvariantCulture);
		}
	}
}

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		public static void CheckEvents()
		{
			if (Sce.PlayStation.Core.Input.InputScript.ended)
			{
				System.Environment.Exit(0);
			}
		}
	}
}
