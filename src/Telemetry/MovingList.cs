/*
 * Keeps timestamped counts of concurrent cameras and reports their average, max and min over a
 * window of browse time. Each add trims away entries farther than the span from that add's browse
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Plugins.AdaptiveView.Telemetry
{
    public class MovingList : IMovingList
    {
        private List<Tuple<DateTime, int>> _cameraCounts;
        private readonly TimeSpan _timeSpan;

        public MovingList(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
            _cameraCounts = new List<Tuple<DateTime, int>>();
        }

        public MovingList(TimeSpan timeSpan, List<Tuple<DateTime, int>> cameraCounts)
        {
            _cameraCounts = cameraCounts;
            _timeSpan = timeSpan;
        }

        public void TrimList(DateTime currentBrowseTime)
        {
            // The distance is absolute, so samples ahead of the browse time are dropped too. With
            // a 10 s span and samples at 0, 5 and 20 s, trimming at 12 s removes only 0 (12 s
            // away) and keeps 5 (7 s) and 20 (8 s).
            _cameraCounts.RemoveAll(x => Math.Abs((currentBrowseTime - x.Item1).TotalSeconds) > _timeSpan.TotalSeconds);
        }

        public void AddData(int concurrentCameras, DateTime currentBrowseTime)
        {
            if (concurrentCameras <= 0)
                throw new ArgumentOutOfRangeException(nameof(concurrentCameras));

            _cameraCounts.Add(new Tuple<DateTime, int>(currentBrowseTime, concurrentCameras));
            TrimList(currentBrowseTime);
        }

        public double GetAverage()
        {
            // An empty list gives 0 from all three getters, where LINQ's Average, Max and Min
            // would throw on an empty sequence.
            return _cameraCounts.Count == 0 ? 0.00 : _cameraCounts.Average(item => item.Item2);
        }

        public int GetMax()
        {
            return _cameraCounts.Count == 0 ? 0 : _cameraCounts.Max(x => x.Item2);
        }

        public int GetMin()
        {
            return _cameraCounts.Count == 0 ? 0 : _cameraCounts.Min(x => x.Item2);
        }
    }
}
