// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone: it serves the recordings that the host's side registers per camera.
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Util;

namespace VideoOS.Platform.Data
{
    /// <summary>
    /// Ids of the kinds of data a source serves.
    /// </summary>
    public static class DataType
    {
        public static class SequenceTypeGuids
        {
            public static readonly Guid RecordingSequence = new Guid("9cb7d017-8f0a-4d69-b09f-62467050062a");
        }
    }

    /// <summary>
    /// A span of time in which something was recorded.
    /// </summary>
    public class EventSequence
    {
        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }
    }

    /// <summary>
    /// One sequence that a source serves.
    /// </summary>
    public class SequenceData
    {
        public EventSequence EventSequence { get; set; }
    }

    /// <summary>
    /// The sequences of one camera.
    /// </summary>
    public class SequenceDataSource
    {
        private readonly Item _item;

        public SequenceDataSource(Item item)
        {
            _item = item;
        }

        /// <summary>
        /// The recordings per camera, which the host's side registers.
        /// </summary>
        public static Dictionary<FQID, List<TimeInterval>> Recordings { get; } = new Dictionary<FQID, List<TimeInterval>>();

        /// <summary>
        /// The camera's recordings that share time with [centerTime - timeBefore, centerTime +
        /// timeAfter], at most maxCountBefore of them starting before the centre and maxCountAfter
        /// of the others, in time order; none for another data type or a camera without
        /// recordings.
        /// </summary>
        /// <param name="option">A flag that the client's sources take; the stand-in needs none.</param>
        public List<object> GetData(DateTime centerTime, TimeSpan timeBefore, int maxCountBefore, TimeSpan timeAfter, int maxCountAfter, Guid dataType, bool option)
        {
            if (dataType != DataType.SequenceTypeGuids.RecordingSequence || !Recordings.TryGetValue(_item.FQID, out var recordings))
            {
                return new List<object>();
            }

            var window = new TimeInterval(centerTime - timeBefore, centerTime + timeAfter);
            var inWindow = recordings
                .Where(recording => window.OverlapsWith(recording.StartTime, recording.EndTime))
                .OrderBy(recording => recording.StartTime)
                .ToList();

            return inWindow.Where(recording => recording.StartTime < centerTime).TakeLast(maxCountBefore)
                .Concat(inWindow.Where(recording => recording.StartTime >= centerTime).Take(maxCountAfter))
                .Select(recording => (object)new SequenceData { EventSequence = new EventSequence { StartDateTime = recording.StartTime, EndDateTime = recording.EndTime } })
                .ToList();
        }
    }
}
