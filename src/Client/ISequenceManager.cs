/*
 * Declares loading sequences for items around a center time, and returning the sequences for a
 * time interval per FQID; that result is marked never null.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Util;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public interface ISequenceManager
    {
        [NotNull]
        Dictionary<FQID, IEnumerable<SequenceData>> GetSourceSequence(TimeInterval timeInterval, List<FQID> FQIDs);

        void BuildSequences([NotNull] List<Item> items, DateTime centerTime);
    }
}
