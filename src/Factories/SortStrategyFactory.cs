/*
 * Maps string keys to sort strategy instances; only one strategy is registered, and it is also the
 * default.
 */
using System;
using System.Collections.Generic;
using VideoOS.Plugins.AdaptiveView.Client;
using VideoOS.Plugins.AdaptiveView.Strategies;

namespace VideoOS.Plugins.AdaptiveView.Factories
{
    public class SortStrategyFactory
    {
        private readonly Dictionary<string, ISequenceSortStrategy> _strategyRepository;

        public SortStrategyFactory()
        {
            // Each strategy is created once here, and the same object is returned on every
            // request.
            _strategyRepository = new Dictionary<string, ISequenceSortStrategy>
            {
                { "SortCameraBySequenceST", new SortCameraByFirstSequenceStartTimeStrategy() },
            };
        }

        public ISequenceSortStrategy GetStrategy(string key)
        {
            if (_strategyRepository.TryGetValue(key, out var strategy))
            {
                return strategy;
            }

            // An unknown key throws with the key as the message; a null key makes TryGetValue
            // throw ArgumentNullException first.
            throw new ArgumentException(key);
        }

        public ISequenceSortStrategy GetDefaultStrategy()
        {
            return _strategyRepository["SortCameraBySequenceST"];
        }
    }
}
