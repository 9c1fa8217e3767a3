/*
 * Tests the adaptive view's display pieces against recordings registered per camera: sequence
 * building, camera ranking, sort-strategy keys, the comparator's failures and the grid layout.
 * xUnit builds a new instance for each test, so the constructor runs each time. It calls
 * Host.Reset, registers spans for three cameras around a reference time, and builds sequences
 * around that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Util;
using VideoOS.Plugins.AdaptiveView.Client;
using VideoOS.Plugins.AdaptiveView.Factories;
using VideoOS.Plugins.AdaptiveView.Utilities;
using Xunit;

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    public class AdaptiveDisplayTests
    {
        /// <summary>
        /// Every recording and query window is an offset from this reference time.
        /// </summary>
        private static readonly DateTime Now = new DateTime(2026, 12, 1, 12, 0, 0);
        private readonly Item _early = Host.NewCamera();
        private readonly Item _late = Host.NewCamera();
        private readonly Item _quiet = Host.NewCamera();
        private readonly SequenceManager _sequenceManager = new SequenceManager();

        public AdaptiveDisplayTests()
        {
            Host.Reset();
            Record(_early, Now.AddSeconds(-30), Now.AddSeconds(3));
            Record(_late, Now.AddSeconds(-20), Now.AddSeconds(-10));
            Record(_late, Now.AddSeconds(-2), Now.AddSeconds(20));
            Record(_quiet, Now.AddMinutes(-10), Now.AddMinutes(-9));
            Record(_quiet, Now.AddHours(3), Now.AddHours(3).AddMinutes(1));
            // The cameras are passed late-first, so a ranking of early then late cannot come from
            // input order.
            _sequenceManager.BuildSequences(new List<Item> { _late, _early, _quiet }, Now);
        }

        /// <summary>
        /// Appends to the camera's list in the static recordings table and creates the list on
        /// first use, so one camera can hold several spans.
        /// </summary>
        private static void Record(Item camera, DateTime start, DateTime end)
        {
            if (!SequenceDataSource.Recordings.TryGetValue(camera.FQID, out var recordings))
            {
                SequenceDataSource.Recordings[camera.FQID] = recordings = new List<TimeInterval>();
            }
            recordings.Add(new TimeInterval(start, end));
        }

        private Dictionary<FQID, IEnumerable<SequenceData>> GetSourceSequence(DateTime from, DateTime to)
        {
            return _sequenceManager.GetSourceSequence(new TimeInterval(from, to), new List<FQID> { _early.FQID, _late.FQID, _quiet.FQID });
        }

        [Fact]
        public void CamerasWithRecordingsAroundThePlaybackTime_AreRankedByTheirFirstSequencesStart()
        {
            // For the window from 4 s before to 4 s after, _early's span (−30 s to +3 s) overlaps.
            // So does _late's second span (−2 s to +20 s), but not its first, which ends at −10 s.
            // _quiet's spans lie minutes or hours away. Early ranks first because its first
            // sequence starts at −30 s, against −2 s for late.
            var sourceSequence = GetSourceSequence(Now.AddSeconds(-4), Now.AddSeconds(4));

            var ranking = new CameraSortManager(new SortStrategyFactory()).Sort(sourceSequence);

            Assert.Equal(new[] { _early.FQID, _late.FQID }, ranking);
            // Single also asserts that _late's earlier span is left out of this window.
            Assert.Equal(Now.AddSeconds(-2), sourceSequence[_late.FQID].Single().EventSequence.StartDateTime);
        }

        [Fact]
        public void GetSourceSequence_OutsideTheTwoHourWindow_RebuildsAroundTheSpansStart()
        {
            // A span 3 h after the reference time lies outside the two-hour window named in the
            // test. Only _quiet has a recording there, from +3 h to +3 h 1 min, so it alone is
            // expected as a key.
            var sourceSequence = GetSourceSequence(Now.AddHours(3).AddSeconds(10), Now.AddHours(3).AddSeconds(20));

            Assert.Equal(new[] { _quiet.FQID }, sourceSequence.Keys);
        }

        [Fact]
        public void CameraSortManager_ChangeStrategy_TakesAKnownKeyAndThrowsOnAnUnknownOne()
        {
            var cameraSortManager = new CameraSortManager(new SortStrategyFactory());

            cameraSortManager.ChangeStrategy("SortCameraBySequenceST");

            Assert.Throws<ArgumentException>(() => cameraSortManager.ChangeStrategy("SortCameraByName"));
        }

        [Fact]
        public void FirstSequenceInListComparator_ThrowsOnAnEmptyListOrNull()
        {
            var comparator = new FirstSequenceInListComparator();
            // This list is not empty, since _early overlaps the same window as in the ranking
            // test.
            var sequences = GetSourceSequence(Now.AddSeconds(-4), Now.AddSeconds(4))[_early.FQID];

            // An empty list is expected to give InvalidOperationException and a null list
            // ArgumentNullException.
            Assert.Throws<InvalidOperationException>(() => comparator.Compare(sequences, new List<SequenceData>()));
            Assert.Throws<ArgumentNullException>(() => comparator.Compare(null, sequences));
        }

        /// <summary>
        /// Each row gives a count and the expected columns and rows. For example, 5 gives 3 by 2,
        /// that is six cells, and 0 still gives one 1-by-1 cell. Cells are 1000 wide and high
        /// divided by columns and rows in integer arithmetic, so 3 columns give 333.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 1)]
        [InlineData(1, 1, 1)]
        [InlineData(2, 2, 1)]
        [InlineData(3, 2, 2)]
        [InlineData(4, 2, 2)]
        [InlineData(5, 3, 2)]
        [InlineData(7, 3, 3)]
        [InlineData(9, 3, 3)]
        [InlineData(10, 4, 3)]
        [InlineData(17, 5, 5)]
        [InlineData(26, 6, 6)]
        public void ViewLayoutManager_LaysOutAGridOfColumnsByRowsForTheCount(int count, int columns, int rows)
        {
            var layout = new ViewLayoutManager().CreateViewLayout(count);

            Assert.Equal(columns * rows, layout.Count);
            // Counting distinct X and Y values checks that the cells form a full grid rather than
            // a single line.
            Assert.Equal(columns, layout.Select(cell => cell.X).Distinct().Count());
            Assert.Equal(rows, layout.Select(cell => cell.Y).Distinct().Count());
            Assert.All(layout, cell => Assert.Equal((1000 / columns, 1000 / rows), (cell.Width, cell.Height)));
        }

        [Fact]
        public void ViewLayoutManager_KeepsTheLayoutForTheSameCount_AndThrowsOnANegativeOne()
        {
            var viewLayoutManager = new ViewLayoutManager();

            // Assert.Same expects the very same list object back for a repeated count, and −1 is
            // expected to throw ArgumentOutOfRangeException.
            Assert.Same(viewLayoutManager.CreateViewLayout(6), viewLayoutManager.CreateViewLayout(6));
            Assert.Throws<ArgumentOutOfRangeException>(() => viewLayoutManager.CreateViewLayout(-1));
        }
    }
}
