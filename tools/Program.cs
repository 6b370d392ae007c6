/*
 * Runs Normal as the main form on an STA thread and adds a clamp for double.
 */
using System;
using System.Windows.Forms;

namespace tools
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Normal());
        }
    }

    public static class DoubleExtensions
    {
        /// <summary>
        /// Clamps the value into [min, max].
        /// </summary>
        public static double LimitToRange(this double value, double min, double max)
        {
            // For example, 5.3 clamped to [0, 1]: Max gives 5.3, then Min gives 1.
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
