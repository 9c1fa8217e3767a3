/*
 * Declares one strategy for turning a map of camera FQIDs to sequences into an ordered FQID list.
 */
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Data;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public interface ISequenceSortStrategy
    {
        List<FQID> SortSequences(Dictionary<FQID, IEnumerable<SequenceData>> sourceSequenceDictionary);
    }
}
