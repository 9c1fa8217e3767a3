// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone.
using System;

namespace VideoOS.Platform.Util
{
    /// <summary>
    /// A span of time from StartTime to EndTime.
    /// </summary>
    public class TimeInterval
    {
        public TimeInterval(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public DateTime StartTime { get; }

        public DateTime EndTime { get; }

        /// <summary>
        /// True when the span from start to end shares time with this one.
        /// </summary>
        public bool OverlapsWith(DateTime start, DateTime end)
        {
            return start < EndTime && StartTime < end;
        }
    }
}

namespace VideoOS.Platform.Admin
{
    /// <summary>
    /// An action that the management side can allow or deny.
    /// </summary>
    public class SecurityAction
    {
    }
}
