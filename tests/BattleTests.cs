/*
 * Battle tests drive the game with Game's scripts: boot, continue, pick enemy 0, then taps at
 * fixed screen pixels on the battle buttons. Each test first writes a save with Game.Save. It then
 * checks BattleState, the sound lines the audio prints, the effect lists and the captions of the
 * battle UI.
 */
using System;
using Sce.PlayStation.Core;
using Xunit;

namespace VelvaDex.Tests
{
	public class BattleTests
	{
		/// <summary>
		/// A tap is a touch down on one step and up on the next, so a single tap both presses and
		/// releases the attack button.
		/// </summary>
		const string Attack = "tap 480 480\n";

		static UserInterfaceBase Ui(string name)
		{
			return Game.Core.uiBattle.GetUserInterface(name);
		}

		// Effects are published at (0, 90, -5); a sheet's cell moves a few units along the screen.
		static void AssertDrawnAtTheEnemy()
		{
			// Translation sits in M41..M43. The sum of distances from (0, 90, -5) must stay within
			// 20, and an M44 of 1 shows no projective scaling.
			Matrix4 world = Game.Core.effectSprite3D.world;
			Assert.InRange(Math.Abs(world.M41) + Math.Abs(world.M42 - 90f) + Math.Abs(world.M43 + 5f), 0f, 20f);
			Assert.Equal(1f, world.M44, 3);
		}

		[Fact]
		public void AttackHitsOnPressAndReleaseEarnsApAndRollsUpTheTotal()
		{
			// Writes only slot 0, the damage of enemy 0, as 0.
			Game.Save(0);
			string output = Game.Start(Game.Boot + Game.Continue + Game.Enemy0 + Attack + "wait 5\n");

			BattleState state = Game.Core.battleState[0];
			// The press hit and the release hit each earn one ability point.
			Assert.Equal(2, state.abilityPoint);
			// The range expects 50 to 99 damage from each of the two hits.
			Assert.InRange(state.damage, 2 * 50, 2 * 99);
			Assert.Equal(2, Game.Count(output, "sound play attackhit.wav"));
			Assert.Equal(2, Game.Core.gameObjectSet.listEffectText.Count);
			Assert.Equal(2, Game.Core.gameObjectSet.listEffectDepthOff.Count);
			AssertDrawnAtTheEnemy();

			// After 60 more steps both effects must be gone, the caption must show the total, and
			// 64 text objects must sit in the cache.
			Game.Play("wait 60\n");
			Assert.Equal("TOTAL DAMAGE : " + state.damage, Ui("damage0").caption);
			Assert.Equal(" : 2", Ui("status0").caption);
			Assert.Empty(Game.Core.gameObjectSet.listEffectText);
			Assert.Empty(Game.Core.gameObjectSet.listEffectDepthOff);
			Assert.Equal(64, Game.Core.gameObjectSet.gameObjectCacheEffectText.listGameObjectCache.Count);
		}

		[Fact]
		public void CommandsSpendApApplyTheirUpgradeAndIgnoreTapsWhileUnaffordable()
		{
			// Slot layout, as MenuTests also reads it back: 0 damage, 1 power, 3 auto attack, 4
			// ability points; here 600 ability points.
			Game.Save(0, 0, 0, 0, 600);
			// Taps a command button at x 800, then waits two steps so the release can go through
			// before the next tap.
			string command = "tap 800 {0}\nwait 2\n";
			string output = Game.Start(Game.Boot + Game.Continue + Game.Enemy0
				+ string.Format(command, 220) + string.Format(command, 290) + string.Format(command, 350));

			BattleState state = Game.Core.battleState[0];
			// The three upgrades leave 300 of the 600 points, and each upgrade is at level 1.
			Assert.Equal(new[] { 300, 1, 1, 1 }, new[] { state.abilityPoint, state.autoAttack, state.power, state.battleJoin });
			Assert.Equal(UserInterfaceStatus.Show, Ui("symbol1").status);
			Assert.Equal(UserInterfaceStatus.None, Ui("symbol2").status);
			Assert.Equal(" : 2", Ui("status1").caption);
			Assert.Equal(" : 2", Ui("status2").caption);

			// The special attack: one cut-in, voice and blow for each of the two party members.
			int damage = state.damage;
			// The y 420 tap is the special attack; 70 steps in, its effect must be drawn at the
			// enemy.
			output += Game.Play(string.Format(command, 420) + "wait 70\n");
			AssertDrawnAtTheEnemy();
			// By now only 50 points remain, so this second special tap must do nothing: four
			// command sounds means three upgrades plus one special.
			output += Game.Play("wait 130\n" + string.Format(command, 420));
			Assert.Equal(50, state.abilityPoint);
			Assert.Equal(4, Game.Count(output, "sound play command.wav"));
			Assert.Equal(2, Game.Count(output, "sound play attack.wav"));
			Assert.Equal(1, Game.Count(output, "sound play ability0.wav"));
			Assert.Equal(1, Game.Count(output, "sound play ability1.wav"));
			// The special attack must add at least 10000 damage for each of the two party members.
			Assert.True(state.damage - damage >= 2 * 10000);
		}

		[Fact]
		public void AutoAttackFiresAtItsLevelsInterval()
		{
			// Slot 3 sets auto attack to level 10, with 0 ability points.
			Game.Save(0, 0, 0, 10);
			string output = Game.Start(Game.Boot + Game.Continue + Game.Enemy0 + "wait 160\n");

			// The bounds are loose, since the interval only has to fit 10 to 14 hits into 160
			// steps.
			Assert.InRange(Game.Count(output, "sound play attackhit.wav"), 10, 14);
			// Auto attacks earn no ability points, unlike tapped attacks.
			Assert.Equal(0, Game.Core.battleState[0].abilityPoint);
		}

		[Fact]
		public void ReturnFadesToTheTitleStopsTheMusicAndSavesForTheNextStart()
		{
			Game.Save(0, 0, 0, 0, 10);
			// After one attack, taps the return button at (100, 500); 70 steps let the fade to the
			// title finish.
			string output = Game.Start(Game.Boot + Game.Continue + Game.Enemy0 + Attack + "tap 100 500\nwait 70\n");

			Assert.Equal(1, Game.Count(output, "bgm stop music0.mp3"));
			Assert.NotNull(Game.Core.uiTitle.owner);
			int damage = Game.Core.battleState[0].damage;

			// A fresh start rereads the save: 12 is the saved 10 plus the attack's two points, and
			// the damage is kept too.
			AppMain.Initialize();
			Assert.Equal(damage, Game.Core.battleState[0].damage);
			Assert.Equal(12, Game.Core.battleState[0].abilityPoint);
		}
	}
}
