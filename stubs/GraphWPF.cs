// Stand-in for PascalABC.NET's GraphWPF window: a console takes its place. It reads commands from
// standard input, one a line: key NAME, click X Y, wait MS, screen, quit.
using System;
using System.Globalization;
using System.Threading;
using WPFObjects;

namespace GraphWPF
{
    public static class Window
    {
        internal static bool closed;

        /// <summary>
        /// The window's loop: runs until quit, the end of the input, or Close.
        /// </summary>
        public static void Run()
        {
            string line;
            while (!closed && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit" && words.Length == 1) return;
                if (!Execute(words)) Console.WriteLine("cannot read: " + line);
            }
        }

        internal static bool Execute(string[] words)
        {
            Key key;
            double x, y;
            int ms;
            if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], false, out key) && Enum.IsDefined(key) && !char.IsDigit(words[1][0]))
                KeyDown(key);
            else if (words[0] == "click" && words.Length == 3 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                MouseDown(x, y);
                MouseUp(x, y);
            }
            else if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out ms) && ms >= 0)
                Thread.Sleep(ms);
            else if (words[0] == "screen" && words.Length == 1)
            {
                foreach (string s in WPFObjects.WPFObjects.DrawFrame()) Console.WriteLine(s);
                Console.WriteLine();
            }
            else
                return false;
            return true;
        }

        public static void KeyDown(Key key)
        {
            WPFObjects.WPFObjects.RaiseKeyDown(key);
        }

        /// <summary>
        /// The left button is pressed at pixel x, y.
        /// </summary>
        public static void MouseDown(double x, double y)
        {
            WPFObjects.WPFObjects.RaiseMouseDown(x, y, 1);
        }

        public static void MouseUp(double x, double y)
        {
            WPFObjects.WPFObjects.RaiseMouseUp(x, y, 1);
        }

        /// <summary>
        /// Closes the window: the loop ends after the command that is running.
        /// </summary>
        public static void Close()
        {
            closed = true;
        }
    }
}
