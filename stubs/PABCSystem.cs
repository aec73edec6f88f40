// Stand-in for the few routines of PascalABC.NET's PABCSystem unit that the game calls.
using System;

namespace PABCSystem
{
    public static class PABCSystem
    {
        /// <summary>
        /// Pascal's Copy: count characters from the 1-based index, cut to what the string holds.
        /// </summary>
        public static string Copy(string s, int index, int count)
        {
            if (index < 1) index = 1;
            if (index > s.Length || count <= 0) return "";
            return s.Substring(index - 1, Math.Min(count, s.Length - index + 1));
        }

        public static void Writeln(object value)
        {
            Console.WriteLine(value);
        }

        public static int Round(double x)
        {
            return (int)Math.Round(x, MidpointRounding.AwayFromZero);
        }

        public static double Sqrt(double x)
        {
            return Math.Sqrt(x);
        }
    }
}
