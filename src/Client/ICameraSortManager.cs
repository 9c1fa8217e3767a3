/*
 * Declares choosing a sort strategy by string key and ordering camera FQIDs by their sequence
 * data.
 */
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Data;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public interface ICameraSortManager
    {
        void ChangeStrategy(string key);
        List<FQID> Sort(Dictionary<FQID, IEnumerable<SequenceData>> sourceSequenceDictionary);
    }
}
