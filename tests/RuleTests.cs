/*
 * Exercises four parts of the game: task switching with fades, save-file storage, battle event
 * counters and touch buttons. Each test drives its subject step by step through public calls and
 * checks state between steps, so the number of Update calls between asserts is part of what is
 * tested. The storage test works on real files under /Documents, and the button test uses the
 * GameCore singleton set up by AppMain.Initialize.
 */
using System.Collections.Generic;
using System.IO;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Xunit;

namespace VelvaDex.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// Records each lifecycle call by name so the order of Start, Update and End can be
		/// compared; setting result makes the next Update ask the manager to leave.
		/// </summary>
		class Task : TaskBase
		{
			public List<string> calls = new List<string>();
			public TaskReturnVal result = TaskReturnVal.None;

			public void Start() { calls.Add("Start"); }
			public void End() { calls.Add("End"); }
			public TaskReturnVal Update() { calls.Add("Update"); return result; }
			public void Render() { }
		}

		[Fact]
		public void TaskManagerFadesInSwitchesAfterTheFadeOutAndExitsWithoutANextTask()
		{
			Task first = new Task();
			Task second = new Task();
			// The manager starts the first task at once; with 2 here, one update leaves the fade
			// at 0.5 and the fade-in is over by the third.
			TaskManager manager = new TaskManager(first, 2);
			Assert.Equal(new[] { "Start" }, first.calls);

			manager.Update();
			Assert.Equal(TaskManagerStatus.FadeIn, manager.GetStatus());
			Assert.Equal(0.5f, manager.GetFadeParam());
			manager.Update();
			manager.Update();
			Assert.Equal(TaskManagerStatus.None, manager.GetStatus());

			first.result = TaskReturnVal.ExitTask;
			manager.SetNextTask(second);
			manager.Update();
			// Reset straight away so later updates don't keep asking to exit.
			first.result = TaskReturnVal.None;
			Assert.Equal(TaskManagerStatus.FadeOut, manager.GetStatus());
			manager.Update();
			manager.Update();
			// Six updates reach the first task, one per manager update including those during both
			// fades, and End comes once the fade-out finishes, just before the second task starts.
			Assert.Equal(new[] { "Start", "Update", "Update", "Update", "Update", "Update", "Update", "End" }, first.calls);
			Assert.Equal(new[] { "Start" }, second.calls);
			Assert.Equal(TaskManagerStatus.FadeIn, manager.GetStatus());

			// Leaving one step into a fade-in starts the fade-out from the same darkness.
			manager.Update();
			second.result = TaskReturnVal.ExitTask;
			manager.Update();
			second.result = TaskReturnVal.None;
			Assert.Equal(1.0f, manager.GetFadeParam());
			manager.Update();
			Assert.Equal(new[] { "Start", "Update", "Update", "Update", "End" }, second.calls);
			// With no next task set, the manager returns Exit once the second task has ended.
			Assert.Equal(TaskManagerReturnVal.Exit, manager.Update());
		}

		[Fact]
		public void StorageReadsWhatItWroteRecoversTheTempFileAndIgnoresABadChecksum()
		{
			// Removes a temp file an earlier run may have left, so the first Read starts from the
			// normal file.
			File.Delete("/Documents/storage_.dat");
			// Negative values and values near int.MaxValue must come back unchanged.
			Game.Save(7, -3, 2000000000, 2000000000);
			Storage storage = new Storage(8 * 16);
			Assert.True(storage.Read());
			Assert.Equal(new[] { 7, -3, 2000000000, 2000000000 }, new[] { storage.GetData(0), storage.GetData(1), storage.GetData(2), storage.GetData(3) });

			// A write cut short after the temp file leaves only that file.
			File.Move("/Documents/storage.dat", "/Documents/storage_.dat");
			// Read loads the leftover temp file and puts storage.dat back in place.
			Assert.True(new Storage(8 * 16).Read());
			Assert.True(File.Exists("/Documents/storage.dat"));

			byte[] bytes = File.ReadAllBytes("/Documents/storage.dat");
			// One changed byte makes Read return false and leaves the data at zero.
			bytes[0]++;
			File.WriteAllBytes("/Documents/storage.dat", bytes);
			storage = new Storage(8 * 16);
			Assert.False(storage.Read());
			Assert.Equal(0, storage.GetData(0));
		}

		[Fact]
		public void BattleStateEventsAreCappedAndAnAllyLeavesWhenTheCountdownEnds()
		{
			BattleState state = new BattleState();
			Assert.Equal(500, state.SendEvent(BattleState.Event.Attack, 500, 0));
			state.SendEvent(BattleState.Event.Attack, 999999999, 0);
			// 500 plus 999999999 is held at the cap of 999999999.
			Assert.Equal(999999999, state.damage);
			for (int i = 0; i < 60; i++)
			{
				state.SendEvent(BattleState.Event.AutoAttack, 0, 0);
				state.SendEvent(BattleState.Event.Power, 0, 0);
				state.SendEvent(BattleState.Event.Combo, 0, 0);
				state.SendEvent(BattleState.Event.AbilityPoint, 0, 0);
			}
			state.SendEvent(BattleState.Event.UseAvilityPoint, 250, 0);
			// Sixty of each event reach caps of 10, 50 and 2, while ability points have no floor:
			// 60 - 250 = -190.
			Assert.Equal(new[] { 10, 50, 2, -190 }, new[] { state.autoAttack, state.power, state.combo, state.abilityPoint });

			state.SendEvent(BattleState.Event.BattleJoin, 0, 0);
			for (int i = 0; i < 3599; i++)
			{
				state.Update();
			}
			// The count stops at 2, and each join restarts the 3600-update countdown; otherwise
			// the first join would have ended on the next update.
			state.SendEvent(BattleState.Event.BattleJoin, 0, 0);
			state.SendEvent(BattleState.Event.BattleJoin, 0, 0);
			Assert.Equal(2, state.battleJoin);
			for (int i = 0; i < 3599; i++)
			{
				state.Update();
			}
			Assert.Equal(2, state.battleJoin);
			state.Update();
			// When the countdown runs out, every ally leaves at once, so the count drops from 2 to
			// 0.
			Assert.Equal(0, state.battleJoin);

			state.SendEvent(BattleState.Event.Initialize, 0, 0);
			Assert.Equal(new[] { 0, 0, 0 }, new[] { state.damage, state.power, state.abilityPoint });
		}

		[Fact]
		public void ButtonsSendPressAndReleaseToTheOwnerUnlessHiddenOrDisabled()
		{
			AppMain.Initialize();
			GameCore core = GameCore.GetInstance();
			// A touch is a share of the screen, so it maps through a letterboxed viewport too.
			int x, y;
			core.viewport = new ImageRect(96, 54, 768, 435);
			core.GetPointer(0f, 0f, out x, out y);
			Assert.Equal(new[] { 480, 272 }, new[] { x, y });
			// Restores the full screen and a fresh Pointer so earlier pointer state can't reach
			// the buttons.
			core.viewport = new ImageRect(0, 0, 960, 544);
			core.pointer = new Pointer();
			List<string> messages = new List<string>();
			UserInterfaceSet set = new UserInterfaceSet("/Application/resources/userinterface/title.xml");
			// Command messages are logged as name plus param1, so "start0" is the press and
			// "start1" the release.
			set.SetOwner(new UserInterfaceBridge((message, userinterface, param1, param2) =>
			{
				if (message == UserInterfaceMessage.Command)
				{
					messages.Add(userinterface.name + param1);
				}
			}));
			UserInterfaceButton start = (UserInterfaceButton)set.GetUserInterface("start");
			TouchData touch = new TouchData();

			// Touch.X and Y run from -0.5 to 0.5; (0, -0.05) is pixel (480, 244) on start.
			touch.Y = -0.05f;
			for (int step = 0; step < 4; step++)
			{
				// The steps are Down, Move, Up, Up; the button stays active while held, and the
				// second Up sends nothing more.
				touch.Status = step == 0 ? TouchStatus.Down : step == 1 ? TouchStatus.Move : TouchStatus.Up;
				core.touchDataList = new List<TouchData> { touch };
				set.Update();
				set.Control();
				Assert.Equal(step < 2, (start.status & UserInterfaceStatus.Active) != 0);
				// Disabled while held, it is still released.
				start.SetEnable(false);
			}
			Assert.Equal(new[] { "start0", "start1" }, messages);

			touch.Status = TouchStatus.Down;
			core.touchDataList = new List<TouchData> { touch };
			// A disabled button ignores a new press.
			set.Control();
			start.SetEnable(true);
			// SetStatus(None) clears every status flag, so even when enabled again the button
			// sends nothing on this Control.
			start.SetStatus(UserInterfaceStatus.None);
			set.Control();
			Assert.Equal(2, messages.Count);
		}
	}
}
