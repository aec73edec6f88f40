/*
 * Plays scripted sessions through Game.PlayLevel. Each script is a list of window commands (key,
 * click, wait, screen) that Play flattens in order. The tests then check substrings of the scene
 * listings captured by the screen commands, in the order those commands appear. The waits follow
 * the battle's pace, so shifting one can move a screen before or after a strike. The last two
 * tests drive BattlePlayer and BattleProcessor directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using WPFObjects;
using Xunit;

namespace LAEngine.Tests
{
    /// <summary>
    /// Level_0's battle tile holds one skeleton: 9 HP, hits for 25, and acts after the player.
    /// </summary>
    public class BattleTests
    {
        /// <summary>
        /// Pixel points the tests click: one on the skeleton to select it, and one inside each
        /// battle button.
        /// </summary>
        const string Enemy = "click 670 290", Attack = "click 300 720", Flee = "click 800 720";

        /// <summary>
        /// From Level_0's start, with the armor (its message closed) or without it, onto the tile.
        /// </summary>
        static readonly string[] ArmoredToTile = { "key S", "wait 900", "key E", "key E", "key S", "wait 250", "key S", "wait 250", "key S" };
        static readonly string[] UnarmoredToTile = { "key D", "wait 250", "key S", "wait 250", "key S", "wait 250", "key S", "wait 250", "key S", "wait 250", "key A" };

        /// <summary>
        /// From the step onto the tile: the player's turns open about 2.3 s and 5.5 s later, the
        /// skeleton strikes about 3.3 s and 7.5 s later; the strikes fall at 3 s and 6.5 s.
        /// </summary>
        static readonly string[] WinFight = { "wait 1500", Enemy, "wait 1500", Attack, "wait 3500", Enemy, Attack };

        static string[] Play(string level, params string[][] parts)
        {
            return Game.PlayLevel(level, parts.SelectMany(p => p).ToArray());
        }

        [Fact]
        public void SteppingOnTheTileStartsTheBattle()
        {
            // 600 ms after the step, the transition text is up. 1000 ms later the enemy click
            // lands on the battle screen, which must hold its panels and no RectangleWPF.
            string[] screens = Play("Level_0", ArmoredToTile, new[] { "wait 600", "screen", "wait 1000", Enemy, "screen" });
            Assert.Contains("\"Начало боя\"", screens[0]);
            string battle = screens[1];
            Assert.DoesNotContain("RectangleWPF", battle);
            foreach (string part in new[] { "png/CombatField.png", "img/enemy/Skeleton_Seeker/idle", "rect_panel_battle.png \"СКЕЛЕТОН\"",
                "hp_bar.png \"20/20\"", "icon_hp", "rect_battle_mini.png \"10\"", "icon_armor", "rect_battle_mini.png \"8\"", "icon_damage",
                "\"АТАКА\"", "\"ПОБЕГ\"", "img/enemy/circle.png" })
                Assert.Contains(part, battle);
        }

        [Fact]
        public void EnemiesNamesAreJoinedWithoutATrailingSeparator()
        {
            // The two enemies on Level_1's tile must show as one caption, with the separator only
            // between the names.
            string[] screens = Play("Level_1", new[] { "key S", "wait 250", "key S", "wait 250", "key S", "wait 1600", "screen" });
            Assert.Contains("rect_panel_battle.png \"ГОЛЕМ <БОСС>  |  ДРЕВО\"", screens[0]);
        }

        [Fact]
        public void StrikesTakeHPUntilTheEnemiesDieThenTheTileAndBattleScreenGoAndThePlayerWalksOn()
        {
            // WinFight's fifth command, wait 3500, is replaced by screens taken 100 ms and 3500 ms
            // after the first strike. The first shows the hit animation without the circle. The
            // second shows 5/20, since the 25 hit less 10 armor takes 15. Then the skeleton is
            // killed and the player walks to the exit.
            string[] screens = Play("Level_0", ArmoredToTile, WinFight.Take(4).ToArray(), new[] { "wait 100", "screen", "wait 3400", "screen" },
                WinFight.Skip(5).ToArray(), new[] { Enemy, "screen", "wait 3200", "screen", "key Space", "key W", "wait 250", "screen",
                "key W", "wait 250", "key W", "wait 250", "key W", "wait 250", "key D", "wait 250", "key W", "wait 250", "key E", "wait 1500", "screen" });
            Assert.Contains("img/enemy/Skeleton_Seeker/hit", screens[0]);
            Assert.DoesNotContain("circle.png", screens[0]);
            Assert.Contains("hp_bar.png \"5/20\"", screens[1]);
            Assert.Contains("img/enemy/Skeleton_Seeker/death", screens[2]);
            Assert.DoesNotContain("circle.png", screens[2]);
            Assert.Contains("\"Для продолжения нажмите SPACE\"", screens[3]);
            foreach (string part in new[] { "CombatField", "img/enemy/", "img/ui/", "АТАКА", "ПОБЕГ" })
                Assert.DoesNotContain(part, screens[3]);
            Assert.Equal("240,396 up", Game.Player(screens[4]));
            Assert.DoesNotContain("blue_fire", screens[4]);
            Assert.Contains("png/Level_1.png", screens[5]);
            Assert.Equal("Level_1", Game.SavedLevel);
        }

        [Fact]
        public void AtZeroHPTheBattleIsLostAndTheTestLevelLoads()
        {
            // Without armor, one 25-point strike empties all 20 HP. The defeat text follows, and
            // then the Test level loads and is saved as current.
            string[] screens = Play("Level_0", UnarmoredToTile, new[] { "wait 3900", "screen", "wait 1200", "screen", "wait 2300", "screen",
                "key Space", "key D", "wait 250", "screen" });
            Assert.Contains("hp_bar.png \"0/20\"", screens[0]);
            Assert.Contains("\"Поражение\"", screens[1]);
            Assert.DoesNotContain("img/ui/", screens[1]);
            Assert.Contains("png/Test.png", screens[2]);
            Assert.Contains("\"Для продолжения нажмите SPACE\"", screens[2]);
            Assert.Equal("48,732 right", Game.Player(screens[3]));
            Assert.Equal("Test", Game.SavedLevel);
        }

        [Fact]
        public void FleeingAtOnceEndsTheBattleAndTheTileCanBeWonAfter()
        {
            // Flee follows the selection at once. After the continue text, W then S steps off and
            // back onto the tile, and WinFight then wins the renewed battle.
            string[] screens = Play("Level_0", ArmoredToTile, new[] { "wait 300", Enemy, Flee, "wait 2700", "screen",
                "key Space", "key W", "wait 250", "key S" }, WinFight, new[] { "wait 3200", "screen", "key Space", "key S", "wait 250", "screen" });
            Assert.Contains("\"Для продолжения нажмите SPACE\"", screens[0]);
            Assert.DoesNotContain("img/ui/", screens[0]);
            Assert.DoesNotContain("img/enemy/", screens[0]);
            Assert.DoesNotContain("img/ui/", screens[1]);
            Assert.DoesNotContain("АТАКА", screens[1]);
            Assert.Equal("240,492 down", Game.Player(screens[2]));
            Assert.DoesNotContain("Начало боя", screens[2]);
        }

        [Fact]
        public void PlayerLosesTheHitLessArmorAndAtLeastOne()
        {
            // PictureWPF reads each PNG's size from the file, so the relative img paths need the
            // output folder as the working directory.
            Directory.SetCurrentDirectory(System.AppContext.BaseDirectory);
            BattleProcessor.PlayerHPPanel = new PictureWPF(0, 0, @"img\ui\hp_bar.png");
            BattlePlayer player = new BattlePlayer();
            // With 10 armor, a 25 hit costs 15 and leaves 5 of 20. A 4 hit less 10 would be
            // negative, so it costs the minimum 1 and leaves 4.
            player.Armor = 10;
            player.Damage(25);
            Assert.Equal(5, player.GetHP);
            player.Damage(4);
            Assert.Equal(4, player.GetHP);
            Assert.Equal("4/20", BattleProcessor.PlayerHPPanel.Text);
        }

        /// <summary>
        /// Adds its name to the shared log on each Attack, so the log shows which entities acted
        /// and in what order.
        /// </summary>
        class Fighter : BattleEntity
        {
            internal string name;
            internal List<string> log;

            public override void Attack()
            {
                log.Add(name);
            }
        }

        [Fact]
        public void ARoundActsOnceInOrderSkipsTheDeadAndLetsPollingResume()
        {
            List<string> log = new List<string>();
            // Zero HP makes GetDeath true for the two fighters whose names start with "dead".
            List<IBattleEntity> ready = new[] { "first", "dead", "second", "dead last" }
                .Select(name => (IBattleEntity)new Fighter { name = name, log = log, hp = name.StartsWith("dead") ? 0 : 5, delay = 10 }).ToList();
            // The test expects ProcessAttack, once its round ends, to have cleared Stoptimer and
            // left ProcessTimer disabled.
            BattleProcessor.Stoptimer = true;
            BattleProcessor.ProcessAttack(ready);
            // Polls for at most 3 s (100 × 30 ms), then waits 100 ms more so a late attack would
            // still reach the log before the check.
            for (int wait = 0; wait < 100 && BattleProcessor.Stoptimer; wait++) Thread.Sleep(30);
            Thread.Sleep(100);
            Assert.Equal(new[] { "first", "second" }, log);
            Assert.False(BattleProcessor.Stoptimer);
            Assert.False(BattleProcessor.ProcessTimer.Enabled);
        }
    }
}
