using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LAEngine.Tests
{
    /// <summary>
    /// Plays the built game as a player does: its own start, then the console's commands.
    /// </summary>
    internal static class Game
    {
        internal static readonly string SavePath = Path.Combine(AppContext.BaseDirectory, "data", "userdata.json");

        /// <summary>
        /// Starts the game with the save at level, types the lines and quit, and returns what each
        /// `screen` printed. Nothing may reach standard error.
        /// </summary>
        internal static string[] Play(string level, params string[] lines)
        {
            File.WriteAllText(SavePath, "{ \"current_level\": \"" + level + "\" }");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "LAEngine.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process game = Process.Start(start))
            {
                game.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
                game.StandardInput.Close();
                Task<string> error = game.StandardError.ReadToEndAsync();
                string output = game.StandardOutput.ReadToEnd();
                game.WaitForExit();
                Assert.Equal("", error.Result);
                return output.Split("\n\n");
            }
        }

        /// <summary>
        /// Continues at level and goes on with the lines once it has loaded.
        /// </summary>
        internal static string[] PlayLevel(string level, params string[] lines)
        {
            return Play(level, Enter.Concat(lines).ToArray());
        }

        /// <summary>
        /// Where the player's sprite stands on a screen, and which way it faces: "240,252 up".
        /// </summary>
        internal static string Player(string screen)
        {
            Match m = Regex.Match(screen, @"PictureWPF (\d+,\d+) 48x48 img/player/([a-z]+)\d");
            return m.Success ? m.Groups[1].Value + " " + m.Groups[2].Value : "hidden";
        }

        internal static string SavedLevel
        {
            get { return new LALoader(SavePath).GetValue<string>("$.current_level"); }
        }

        /// <summary>
        /// Menu buttons: the left button's press and release at the centre of button i.
        /// </summary>
        internal const string Continue = "click 648 260", NewGame = "click 648 340", Rules = "click 648 420", About = "click 648 500", Exit = "click 648 580";
        internal static readonly string[] Enter = { Continue, "wait 1200", "key Space" };
        internal const string Ok = "click 523 474", Cancel = "click 773 474";
    }
}
