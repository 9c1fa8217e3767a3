/*
 * Fetches recording sequences for a set of items around a center time, caches them per item, and
 * serves per-camera slices of that cache for requested intervals. BuildSequences must run first:
 * it fills the cache and records the window it covers, and GetSourceSequence only sees items
 * stored by it. When a request reaches past that window, GetSourceSequence rebuilds the cache for
 * the same items, centered on the request's start, then keeps each item's sequences that overlap
 * the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Util;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public class SequenceManager : ISequenceManager
    {
        /// <summary>
        /// Each fetch covers one hour and at most 1000 sequences on each side of the center time,
        /// so the cached window spans two hours.
        /// </summary>
        private const int MaxHoursBefore = 1;
        private const int MaxHoursAfter = 1;
        private const int MaxSequencesBefore = 1000;
        private const int MaxSequencesAfter = 1000;
        /// <summary>
        /// Window the cache covers, set at the end of each build; GetSourceSequence compares
        /// requests against it.
        /// </summary>
        private TimeInterval _currentSequencesInterval;

        [NotNull]
        private Dictionary<Item, List<SequenceData>> _sourceSequences = new Dictionary<Item, List<SequenceData>>();

        public SequenceManager()
        {
        }

        public void BuildSequences([NotNull] List<Item> items, DateTime centerTime)
        {
            if (items == null) throw new ArgumentNullException("items");

            // Clearing first means items left out of this call are dropped from the cache and from
            // later rebuilds.
            _sourceSequences.Clear();
            foreach (var item in items)
            {
                // If fetching for an item throws, that item is kept with no sequences, so a later
                // rebuild, which reuses the stored keys, fetches it again. A duplicate item keeps its
                // first list.
                try
                {
                    var sequenceList = new SequenceDataSource(item)
                        .GetData(centerTime, TimeSpan.FromHours(MaxHoursBefore), MaxSequencesBefore,
                            TimeSpan.FromHours(MaxHoursAfter), MaxSequencesAfter,
                            DataType.SequenceTypeGuids.RecordingSequence,
                            true)
                        .Select(s => s as SequenceData)
                        .ToList();

                    // Just to be sure the list is sorted
                    sequenceList.Sort((x, y) => DateTime.Compare(x.EventSequence.StartDateTime, y.EventSequence.StartDateTime));
                    _sourceSequences.Add(item, sequenceList);
                }
                catch (Exception)
                {
                    // catch connection exceptions
                    _sourceSequences.TryAdd(item, new List<SequenceData>());
                }
            }

            // Set after all fetches, even failed ones; for example, center 10:00 gives 09:00 to
            // 11:00.
            _currentSequencesInterval = new TimeInterval(centerTime.AddHours(-MaxHoursBefore), centerTime.AddHours(MaxHoursAfter));
        }

        [NotNull]
        public Dictionary<FQID, IEnumerable<SequenceData>> GetSourceSequence(TimeInterval timeInterval, List<FQID> FQIDs)
        {
            if (FQIDs == null) throw new ArgumentNullException("FQIDs");

            if (IsOutsideSequencesInterval(timeInterval))
            {
                UpdateSourceSequences(timeInterval);
            }

            var sourceSequenceDictionary = new Dictionary<FQID, IEnumerable<SequenceData>>();

            // Items whose FQID is not in FQIDs are skipped, and cameras with no overlapping
            // sequence are left out, so the result can be empty.
            foreach (var item in _sourceSequences.Where(x => FQIDs.Contains(x.Key.FQID)))
            {
                var sequenceList = item.Value.Where(sd => timeInterval.OverlapsWith(sd.EventSequence.StartDateTime, sd.EventSequence.EndDateTime)).ToList();
                if (sequenceList.Any())
                {
                    sourceSequenceDictionary.Add(item.Key.FQID, sequenceList);
                }
            }

            return sourceSequenceDictionary;
        }

        private bool IsOutsideSequencesInterval(TimeInterval timeInterval)
        {
            // True when the request starts before or ends after the cached window; matching edges
            // count as inside.
            return _currentSequencesInterval.StartTime > timeInterval.StartTime ||
                   _currentSequencesInterval.EndTime < timeInterval.EndTime;
        }

        private void UpdateSourceSequences(TimeInterval timeInterval)
        {
            var items = _sourceSequences.Select(x => x.Key).ToList();
            // Example: with a cached window of 08:00 to 10:00, a request for 10:00 to 10:30
            // rebuilds at 09:00 to 11:00. A request ending more than an hour after its start stays
            // outside the new window, so each such call fetches again.
            BuildSequences(items, timeInterval.StartTime);
        }
    }
}
