/*
 * Creates the shared transition panel and dialog handler, and draws the main menu over its
 * background. It then routes every key press to KeyDown and runs the window loop.
 */
using GraphWPF;
using WPFObjects;

namespace LAEngine
{
    public static class Program
    {
        /// <summary>
        /// Sets up the transition panel, the dialog box and the main menu on its background, then
        /// runs the window.
        /// </summary>
        public static void Main()
        {
            LAGD.TransPic = new TransitionPic();
            LAGD.DialogHandler = new DialogHandler();
            LAGD.BgPic = new PictureWPF(0, 0, @"img\ui\menu_background.png");
            LAEngine.DrawMainMenu();
            WPFObjects.WPFObjects.OnKeyDown += KeyDown;
            Window.Run();
        }

        internal static void KeyDown(Key key)
        {
            // Space is checked before the player test, so it can hide the transition in the menus,
            // where Player is still null, and while the player is blocked.
            if (key == Key.Space && LAGD.TransPic.CanHide) LAGD.TransPic.Hide();
            if (LAGD.Player == null || LAGD.Player.isBlocked) return;
            if (key == Key.E)
            {
                if (!LAGD.DialogHandler.NextMessage()) LAGD.Player.UseGrid();
            }
            else if (key == Key.W || key == Key.Up) LAGD.Player.MoveOn(0, -1, "up");
            else if (key == Key.A || key == Key.Left) LAGD.Player.MoveOn(-1, 0, "left");
            else if (key == Key.S || key == Key.Down) LAGD.Player.MoveOn(0, 1, "down");
            else if (key == Key.D || key == Key.Right) LAGD.Player.MoveOn(1, 0, "right");
        }
    }
}
