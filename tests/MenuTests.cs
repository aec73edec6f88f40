/*
 * Drives the built game's main menu through Game.Play, clicking button centres and checking each
 * printed screen. It covers the five captions over the background, the new-game confirmation,
 * continuing, the rules pages, the about text, exiting, the loading screen and whether the reached
 * level survives a restart.
 */
using System.Linq;
using Xunit;

namespace LAEngine.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The captions are checked inside quotes, so each must appear as a whole printed label and
        /// not as part of a longer one.
        /// </summary>
        static readonly string[] Captions = { "ПРОДОЛЖИТЬ", "НОВАЯ ИГРА", "ПРАВИЛА", "ОБ ИГРЕ", "ВЫХОД" };

        static void AssertMenu(string screen)
        {
            Assert.Contains("img/ui/menu_background.png", screen);
            foreach (string caption in Captions) Assert.Contains("\"" + caption + "\"", screen);
        }

        [Fact]
        public void StartShowsTheMenuOnItsBackground()
        {
            string[] screens = Game.Play("Level_0", "screen");
            AssertMenu(screens[0]);
        }

        [Fact]
        public void NewGameAsksThenCancelShowsTheMenuAndOkLoadsLevel0()
        {
            // The save starts at Test, so the final check shows that Ok wrote Level_0. Cancel
            // returns to the full menu and removes the question.
            string[] screens = Game.Play("Test", Game.NewGame, "screen", Game.Cancel, "screen", Game.NewGame, Game.Ok, "wait 1500", "screen");
            Assert.Contains("\"ВЫ УВЕРЕНЫ?\"", screens[0]);
            Assert.Contains("\"OK\"", screens[0]);
            Assert.DoesNotContain("НОВАЯ ИГРА", screens[0]);
            AssertMenu(screens[1]);
            Assert.DoesNotContain("ВЫ УВЕРЕНЫ?", screens[1]);
            Assert.Contains("png/Level_0.png", screens[2]);
            Assert.DoesNotContain("ВЫ УВЕРЕНЫ?", screens[2]);
            Assert.Equal("Level_0", Game.SavedLevel);
        }

        [Fact]
        public void ContinueLoadsTheSavedLevel()
        {
            string[] screens = Game.Play("Level_1", Game.Continue, "wait 1500", "screen");
            Assert.Contains("png/Level_1.png", screens[0]);
            Assert.DoesNotContain("menu_background", screens[0]);
        }

        [Fact]
        public void RulesTurnPagesAndBackLeavesNothingOfThem()
        {
            // All three clicks are at y 650: x 998 turns to the next page, x 298 goes back to the
            // first, and x 648 leaves the rules entirely.
            string[] screens = Game.Play("Level_0", Game.Rules, "screen", "click 998 650", "screen", "click 298 650", "screen", "click 648 650", "screen");
            Assert.Contains("УПРАВЛЕНИЕ", screens[0]);
            Assert.Contains("ПРЕДМЕТЫ", screens[1]);
            Assert.Contains("УПРАВЛЕНИЕ", screens[2]);
            AssertMenu(screens[3]);
            Assert.DoesNotContain("rect_rules", screens[3]);
            Assert.DoesNotContain("rect_button_small", screens[3]);
        }

        [Fact]
        public void AboutShowsItsTextThenTheMenu()
        {
            // With no click, the about text gives way to the menu once 3300 ms have passed.
            string[] screens = Game.Play("Level_0", Game.About, "screen", "wait 3300", "screen");
            Assert.Contains("пошаговых боях", screens[0]);
            Assert.DoesNotContain("rect_button.png", screens[0]);
            AssertMenu(screens[1]);
            Assert.DoesNotContain("пошаговых боях", screens[1]);
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            // Exit ends the process before the screen command or the appended quit is read, so no
            // screen text is printed at all.
            string[] screens = Game.Play("Level_0", Game.Exit, "screen");
            Assert.Equal("", string.Concat(screens));
        }

        [Fact]
        public void LoadingWaitsForSpaceThenThePlayerWalks()
        {
            // D pressed while the level loads does not move the player. Only after Space does D
            // step to 288,252, with no rectangle overlay left.
            string[] screens = Game.Play("Level_0", Game.Continue, "screen", "key D", "wait 1200", "screen", "key Space", "key D", "wait 300", "screen");
            Assert.Contains("\"Загрузка уровня...\"", screens[0]);
            Assert.Contains("\"Для продолжения нажмите SPACE\"", screens[1]);
            Assert.DoesNotContain("img/player/", screens[1]);
            Assert.DoesNotContain("RectangleWPF", screens[2]);
            Assert.Contains("PictureWPF 288,252 48x48 img/player/right", screens[2]);
        }

        [Fact]
        public void TheLevelReachedIsResumedAfterARestart()
        {
            // On Test, stepping right and pressing E saves Level_0. The second run continues from
            // whatever that save names.
            Game.Play("Test", Game.Continue, "wait 1200", "key Space", "key D", "wait 300", "key E", "wait 300");
            Assert.Equal("Level_0", Game.SavedLevel);
            string[] screens = Game.Play(Game.SavedLevel, Game.Continue, "wait 1200", "screen");
            Assert.Contains("png/Level_0.png", screens[0]);
        }
    }
}
