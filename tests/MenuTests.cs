/*
 * Menu tests cover boot, title, instruction and enemy select, run from prepared saves. They check
 * the task manager's state, which UI elements are shown, which music lines are printed and what
 * the save holds afterwards.
 */
using System.IO;
using Xunit;

namespace VelvaDex.Tests
{
	public class MenuTests
	{
		[Fact]
		public void BootLoadsEverythingReadsTheSaveAndFadesIntoTheTitle()
		{
			// Slots 0, 1, 3 and 4 give damage 12345, power 1, auto attack 2 and 60 ability points.
			Game.Save(12345, 1, 0, 2, 60);
			Game.Start(Game.Boot);

			Assert.True(Game.Core.assetTexture2D.LoadComplete());
			Assert.True(Game.Core.assetBgm.LoadComplete());
			// None means the fade into the title has ended within the boot's 130 steps.
			Assert.Equal(TaskManagerStatus.None, Game.Core.taskManager.GetStatus());
			Assert.NotNull(Game.Core.uiTitle.owner);
			BattleState state = Game.Core.battleState[0];
			Assert.Equal(new[] { 12345, 1, 2, 60 }, new[] { state.damage, state.power, state.autoAttack, state.abilityPoint });
		}

		[Fact]
		public void BackReturnsToTheTitleWhereStartResetsTheSaveAndFightsEnemy0()
		{
			Game.Save(12345, 1, 0, 2, 60);
			// (480, 260) is start on the title and a hidden enemy on the enemy select.
			string output = Game.Start(Game.Boot + Game.Continue + "tap 840 500\ntap 480 260\nwait 70\n");

			Assert.Equal(1, Game.Count(output, "bgm play music0.mp3 loop"));
			Assert.Equal(0, Game.Core.battleState[0].damage);
			Storage storage = new Storage(8 * 16);
			Assert.True(storage.Read());
			Assert.Equal(0, storage.GetData(0));
			Assert.Equal(0, storage.GetData(4));
		}

		[Fact]
		public void ContinueShowsTheEnemiesUpToTheFirstUnbeatenOne()
		{
			// Enemy 0 has 10000 damage, enough to make enemy 1 the first unbeaten one.
			Game.Save(10000);
			// enemy2 is hidden, so its tap does nothing; enemy1 starts its battle.
			string output = Game.Start(Game.Boot + Game.Continue + "tap 480 200\ntap 480 144\nwait 70\n");

			// Only enemy0 and enemy1 of the seven are shown; the rest are None.
			for (int i = 0; i < 7; i++)
			{
				UserInterfaceStatus status = Game.Core.uiEnemySelect.GetUserInterface("enemy" + i).status;
				Assert.Equal(i <= 1 ? UserInterfaceStatus.Show : UserInterfaceStatus.None, status);
			}
			Assert.DoesNotContain("music2", output);
			Assert.Equal(1, Game.Count(output, "bgm play music1.mp3 loop"));
		}

		[Fact]
		public void InstructionWalksFourPagesAndReturnsToTheTitle()
		{
			// Starts with no save file on disk.
			File.Delete("/Documents/storage.dat");
			string pageNext = "tap 840 500\n";
			string start = "tap 480 260\nwait 70\n";
			// The tap at (480, 380) opens the instructions, then comes page-next three times. The
			// start tap hits nothing while the instructions are still up, so no music plays.
			string output = Game.Start(Game.Boot + "tap 480 380\n" + pageNext + pageNext + pageNext + start);
			Assert.DoesNotContain("bgm play", output);

			// The fourth page-next returns to the title, where start begins battle music0.
			output = Game.Play(pageNext + start);
			Assert.Equal(1, Game.Count(output, "bgm play music0.mp3 loop"));
		}

		[Fact]
		public void EnterTapsWhereTheStickMovedThePointer()
		{
			Game.Save(500);
			// The hidden pointer ignores Enter on start; shown, it taps continue, then enemy0.
			string output = Game.Start(Game.Boot + "enter\nwait 2\nstick 0 1 5\nenter\nwait 2\nstick 0 -1 28\nenter\nwait 70\n");

			// Damage 500 is kept, so the Enter taps took the continue path and not start, which
			// would have cleared it.
			Assert.Equal(500, Game.Core.battleState[0].damage);
			Assert.Equal(1, Game.Count(output, "bgm play music0.mp3 loop"));
		}
	}
}
