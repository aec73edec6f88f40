/*
 * Plays levels in the built game and checks the printed screens, where on Level_0 the player's
 * picture starts at 240,252 facing down and moves in 48-pixel steps. Each screens index counts the
 * screen commands given. The last test instead builds the pickups in process.
 */
using System.IO;
using Xunit;

namespace LAEngine.Tests
{
    public class LevelTests
    {
        [Fact]
        public void KeysStepOneCellAndAWallOnlyTurnsThePlayer()
        {
            // W meets a wall and only turns the player up. Right and A show that both arrow and
            // letter keys move one cell.
            string[] screens = Game.PlayLevel("Level_0", "screen", "key W", "wait 250", "screen", "key Right", "wait 250", "screen", "key A", "wait 250", "screen");
            Assert.Equal("240,252 down", Game.Player(screens[0]));
            Assert.Equal("240,252 up", Game.Player(screens[1]));
            Assert.Equal("288,252 right", Game.Player(screens[2]));
            Assert.Equal("240,252 left", Game.Player(screens[3]));
        }

        [Fact]
        public void SignShowsItsMessagesOneAfterTheOtherThenCloses()
        {
            // S pressed while a message is open leaves the player at 288,252. Each E finishes the
            // message being written or moves to the next, and the last E closes the box.
            string[] screens = Game.PlayLevel("Level_0", "key D", "wait 250", "screen", "key E", "screen", "key E", "screen",
                "key S", "wait 250", "key E", "wait 1000", "screen", "key E", "key E", "screen", "key E", "screen", "key S", "wait 250", "screen");
            Assert.Contains("img/ui/rect_small.png \"E\"", screens[0]);
            Assert.DoesNotContain("rect_game_big", screens[0]);
            // Taken straight after E, the message may still be appearing, so the pattern accepts
            // up to fifteen characters that start like the first message.
            Assert.Matches("rect_game_big.png \"Д?о?б?р?о?[^\"]{0,10}\"", screens[1]);
            Assert.Contains("rect_game_big.png \"Добро пожаловать!\"", screens[2]);
            Assert.Equal("288,252 right", Game.Player(screens[3]));
            Assert.Contains("\"За синим огнём внизу ждёт скелет.\"", screens[3]);
            Assert.Contains("\"Наденьте броню: без неё его удар смертелен.\"", screens[4]);
            Assert.DoesNotContain("rect_game_big", screens[5]);
            Assert.Equal("288,300 down", Game.Player(screens[6]));
        }

        [Fact]
        public void PotionAndArmorEachSaySoOnce()
        {
            // Stepping onto each pickup shows its message. Walking off and back onto the same cell
            // later shows none, so each pickup speaks once.
            string[] screens = Game.PlayLevel("Level_0", "key A", "wait 600", "screen", "key E", "key E", "key D", "wait 250", "key A", "wait 250", "screen",
                "key D", "wait 250", "key S", "wait 900", "screen", "key E", "key E", "key W", "wait 250", "key S", "wait 250", "screen");
            Assert.Contains("\"Вы восстановили 10 маны.\"", screens[0]);
            Assert.DoesNotContain("img/potion.png", screens[0]);
            Assert.Equal("192,252 left", Game.Player(screens[1]));
            Assert.DoesNotContain("rect_game_big", screens[1]);
            Assert.Contains("\"Вы надели броню поглощающую 10 ед. урона.\"", screens[2]);
            Assert.Equal("240,300 down", Game.Player(screens[3]));
            Assert.DoesNotContain("rect_game_big", screens[3]);
        }

        [Fact]
        public void ExitRefusesWhileABattleTileIsLeft()
        {
            // Facing the exit at 288,204 shows the E prompt, but using it while a battle tile is
            // left brings the refusal, and the save still names Level_0.
            string[] screens = Game.PlayLevel("Level_0", "key D", "wait 250", "key W", "wait 250", "screen", "key E", "wait 1500", "screen");
            Assert.Equal("288,204 up", Game.Player(screens[0]));
            Assert.Contains("img/ui/rect_small.png \"E\"", screens[0]);
            Assert.Contains("\"За моей спиной остались противники, я не могу быть небрежным!\"", screens[1]);
            Assert.Equal("Level_0", Game.SavedLevel);
        }

        [Fact]
        public void BattleMarkerShowsNextToTheTileOnly()
        {
            string[] screens = Game.PlayLevel("Level_0", "key D", "wait 250", "key S", "wait 250", "key S", "wait 250", "screen",
                "key S", "wait 250", "screen", "key D", "wait 250", "screen");
            Assert.DoesNotContain("blue_fire", screens[0]);
            // The marker appears only while the player stands at 288,396. One row up or one column
            // right, it is gone.
            Assert.Contains("PictureWPF 240,448 48x32 img/blue_fire", screens[1]);
            Assert.DoesNotContain("blue_fire", screens[2]);
        }

        [Fact]
        public void PromptAndUseStopAtTheGridsEdges()
        {
            string[] screens = Game.PlayLevel("Test", "key A", "wait 250", "key E", "screen", "key W", "wait 250", "screen", "key S", "wait 250", "key E", "screen",
                "key W", "wait 250", "key E", "wait 100", "screen");
            // At x 0 facing left and at y 732 facing down there is no cell beyond, so no prompt
            // shows and E opens nothing, while Play's empty standard error check shows no error
            // output came.
            Assert.Equal("0,732 left", Game.Player(screens[0]));
            Assert.DoesNotContain("\"E\"", screens[0]);
            Assert.DoesNotContain("rect_game_big", screens[0]);
            Assert.Contains("\"E\"", screens[1]);
            Assert.Equal("0,732 down", Game.Player(screens[2]));
            Assert.DoesNotContain("\"E\"", screens[2]);
            Assert.DoesNotContain("rect_game_big", screens[2]);
            Assert.Contains("rect_game_big.png \"Б", screens[3]);
        }

        [Fact]
        public void PotionStopsAtMaximumHPAndArmorReplacesTheOldValue()
        {
            // Static fields outlive this test, so the player slot is set before the pickups and
            // cleared again at the end.
            Directory.SetCurrentDirectory(System.AppContext.BaseDirectory);
            LAGD.DialogHandler = new DialogHandler();
            PlayerWorld player = new PlayerWorld(1, 1);
            LAGD.Player = player;
            BattleProcessor.PlayerBattle = new BattlePlayer { hp = 15 };
            BattleProcessor.PlayerBattle.Armor = 3;
            new PotionPickup(1, 2).Use();
            // Starting from 15 hp, the potion leaves GetHP at 20 and no higher.
            Assert.Equal(20, BattleProcessor.PlayerBattle.GetHP);
            LAGD.DialogHandler.NextMessage();
            LAGD.DialogHandler.NextMessage();
            new ArmorPickup(1, 3).Use();
            // Armor 3 becomes 10, not 13, so the pickup's value replaces the old one.
            Assert.Equal(10, BattleProcessor.PlayerBattle.Armor);
            player.Destroy();
            LAGD.Player = null;
        }
    }
}
