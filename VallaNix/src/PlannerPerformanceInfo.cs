/*
 * Times a span of work by wall-clock ticks: Set records DateTime.Now, and a later Get shows the
 * seconds elapsed since then in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VallaNix.Properties;

namespace VallaNix
{
    public class PlannerPerformanceInfo
    {
        /// <summary>
        /// Stays zero until Set runs.
        /// </summary>
        private long _startTicks;

        /// <summary>
        /// Starts stopwatch
        /// </summary>
        public void Set()
        {
            _startTicks = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Stops stopwatch and show the time
        /// </summary>
        public void Get()
        {
            long tmp = DateTime.Now.Ticks;

            TimeSpan ts = new TimeSpan(tmp - _startTicks);

            MessageBox.Show("Time in seconds: " + Convert.ToDouble(ts.TotalSeconds).ToString(), "Planner PerfTest");
        }
    }
    
}
