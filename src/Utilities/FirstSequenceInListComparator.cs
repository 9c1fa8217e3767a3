/*
 * Compares two sequence lists by the StartDateTime of the first entry each one enumerates, which
 * need not be the earliest entry. First throws if either list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.Data;

namespace VideoOS.Plugins.AdaptiveView.Utilities
{
    public class FirstSequenceInListComparator : IComparer<IEnumerable<SequenceData>>
    {
        public int Compare(IEnumerable<SequenceData> sequenceData1, IEnumerable<SequenceData> sequenceData2)
        {
            sequenceData1 = sequenceData1 ?? throw new ArgumentNullException(nameof(sequenceData1));
            sequenceData2 = sequenceData2 ?? throw new ArgumentNullException(nameof(sequenceData2));

            return DateTime.Compare(sequenceData1.First().EventSequence.StartDateTime, sequenceData2.First().EventSequence.StartDateTime);
        }
    }
}
