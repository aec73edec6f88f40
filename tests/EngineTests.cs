/*
 * Exercises engine types inside the test process: the JSON loader's read, write and save cycle, a
 * button driven through the static Window mouse calls, a one-shot sprite animation with its end
 * callback, and battle readiness.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using GraphWPF;
using WPFObjects;
using Xunit;

namespace LAEngine.Tests
{
    /// <summary>
    /// The rules the game rests on, run in this process, where the game's pictures are beside it.
    /// </summary>
    public class EngineTests
    {
        public EngineTests()
        {
            // xUnit builds a new instance for every fact, so this runs before each test and any
            // relative path the engine opens is taken from the output folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        }

        [Fact]
        public void LoaderGetsSetsAndSaves()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "{ \"current_level\": \"Test\", \"Level_0\": { \"start\": [5, 5] } }");
            LALoader loader = new LALoader(path);
            Assert.Equal("Test", loader.GetValue<string>("$.current_level"));
            Assert.Equal(new[] { 5, 5 }, loader.GetValue<int[]>("$.Level_0.start"));
            loader.SetValue("$.current_level", "Level_1");
            Assert.Equal("Level_1", loader.GetValue<string>("$.current_level"));
            // SetValue changed only the loaded copy. The file on disk still holds the old level
            // until SaveFile runs.
            Assert.Contains("Test", File.ReadAllText(path));
            loader.SaveFile();
            // A second loader on the same path proves the save reached the file and not just
            // memory.
            Assert.Equal("Level_1", new LALoader(path).GetValue<string>("$.current_level"));
            File.Delete(path);
        }

        [Fact]
        public void ButtonClicksOnlyWhenPressedAndReleasedOverIt()
        {
            LAButton button = new LAButton(100, 100, "rect_button.png", "rect_button_click.png");
            int clicks = 0;
            button.OnClick += () => clicks++;
            Window.MouseDown(50, 50);
            Window.MouseUp(50, 50);
            Assert.Equal(0, clicks);
            Window.MouseDown(150, 120);
            Assert.True(button.pressedPic.Visible);
            // Releasing away from the button restores the normal picture without counting a click.
            Window.MouseUp(500, 500);
            Assert.Equal(0, clicks);
            Assert.True(button.pic.Visible);
            Window.MouseDown(50, 50);
            Window.MouseUp(150, 120);
            Assert.Equal(0, clicks);
            Window.MouseDown(150, 120);
            // The point (399,159) still counts as over the button placed at (100,100).
            Window.MouseUp(399, 159);
            Assert.Equal(1, clicks);
            button.Destroy();
            Window.MouseDown(150, 120);
            Window.MouseUp(150, 120);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void AnimationThatDoesNotLoopStopsOnItsLastFrameThenRunsOnEnd()
        {
            LSprite sprite = new LSprite(2, 3, "idle", LAEngine.LoadSprites("blue_fire", 2), 1000);
            PictureWPF[] frames = LAEngine.LoadSprites(@"enemy\Golem\death", 3);
            int ends = 0;
            sprite.AddAnim("death", frames, 20, false, () => ends++);
            sprite.PlayAnim("death");
            Assert.True(frames[0].Visible);
            for (int wait = 0; wait < 100 && ends == 0; wait++) Thread.Sleep(30);
            // The extra sleep gives the animation time to run on end a second time, which the
            // count of one rules out.
            Thread.Sleep(100);
            Assert.Equal(1, ends);
            Assert.Equal(new[] { false, false, true }, frames.Select(f => f.Visible));
            Assert.Equal(96, frames[2].LeftTop.X);
            Assert.True(sprite.PtInside(100, 150));
            sprite.Destroy();
        }

        [Fact]
        public void EntityIsReadyEachTimeItsAgilityFillsTheThresholdAndNeverWhenDead()
        {
            BattleEntity golem = new BattleEntity { hp = 30, agility = 8 };
            bool[] polls = Enumerable.Range(0, 5).Select(_ => golem.AddAction()).ToArray();
            // Agility stays fixed, yet readiness comes after three polls and then after two, so
            // the gauge is not cleared to zero when the entity becomes ready.
            Assert.Equal(new[] { false, false, true, false, true }, polls);
            golem.hp = 0;
            Assert.True(golem.GetDeath);
            Assert.DoesNotContain(true, Enumerable.Range(0, 5).Select(_ => golem.AddAction()));
        }
    }
}
