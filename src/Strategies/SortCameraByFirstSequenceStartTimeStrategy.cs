/*
 * Orders cameras by the start time of the first sequence each one lists, earliest first, and
 * returns only the camera identifiers.
 */
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Plugins.AdaptiveView.Client;
using VideoOS.Plugins.AdaptiveView.Utilities;

namespace VideoOS.Plugins.AdaptiveView.Strategies
{
    public class SortCameraByFirstSequenceStartTimeStrategy : ISequenceSortStrategy
    {
        /// <summary>
        /// OrderBy is a stable sort, so cameras whose first sequences start at the same time keep
        /// their source order. A null or empty sequence list makes the comparator throw.
        /// </summary>
        public List<FQID> SortSequences(Dictionary<FQID, IEnumerable<SequenceData>> sourceSequenceDictionary)
        {
            return sourceSequenceDictionary
                .OrderBy(x => x.Value, new FirstSequenceInListComparator())
                .Select(keyValuePair => keyValuePair.Key)
                .ToList();
        }
    }
}
