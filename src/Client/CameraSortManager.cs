/*
 * Ranks cameras by their sequence data using a sort strategy that can be replaced. The strategy
 * comes from a factory: the default one at construction, and later any strategy selected by key.
 * Sort only checks its argument and returns the order the current strategy produces.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Plugins.AdaptiveView.Factories;


namespace VideoOS.Plugins.AdaptiveView.Client
{
    public class CameraSortManager : ICameraSortManager
    {
        [NotNull] private ISequenceSortStrategy _sequenceSortStrategy;
        [NotNull] private readonly SortStrategyFactory _sortStrategyFactory;

        public CameraSortManager([NotNull] SortStrategyFactory sortStrategyFactory)
        {
            _sortStrategyFactory = sortStrategyFactory;
            _sequenceSortStrategy = _sortStrategyFactory.GetDefaultStrategy();
        }
        
        /// <summary>
        /// Sorts the sources based upon their sequence.
        /// </summary>
        /// <param name="sourceSequenceDictionary">Dictionary with a FQID and its sequence</param>
        /// <returns>A list of sorted FQIDs</returns>
        public List<FQID> Sort([NotNull] Dictionary<FQID, IEnumerable<SequenceData>> sourceSequenceDictionary)
        {
            if (sourceSequenceDictionary == null)
                throw new ArgumentNullException(nameof(sourceSequenceDictionary));
            
            // The result is exactly the current strategy's ordering. A ChangeStrategy call takes
            // effect from the next Sort.
            return _sequenceSortStrategy.SortSequences(sourceSequenceDictionary);
        }

        public void ChangeStrategy([NotNull] string key)
        {
            // Replaces the strategy with whatever the factory returns for this key.
            _sequenceSortStrategy = _sortStrategyFactory.GetStrategy(key);
        }
    }
}
