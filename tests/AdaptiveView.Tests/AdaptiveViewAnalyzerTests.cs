/*
 * Checks the telemetry events that the analyzer sends from camera counts held for one minute:
 * which samples fall inside that minute, how the main or floating window is told apart, and the
 * order of events on close. Each test reads the events that the client's telemetry recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Plugins.AdaptiveView.Telemetry;
using Xunit;

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    public class AdaptiveViewAnalyzerTests
    {
        /// <summary>
        /// A fixed clock, so that each sample's age is set exactly by its offset from it.
        /// </summary>
        private static readonly DateTime Now = new DateTime(2026, 12, 1, 12, 0, 0);
        private readonly AdaptiveViewAnalyzer _analyzer = new AdaptiveViewAnalyzer(new TelemetryConnector(), new MovingList(TimeSpan.FromMinutes(1)));
        /// <summary>
        /// It has no PlaybackControllerFQID, which is what reports it as "Main window". xUnit
        /// builds a new instance for each test, so a change made to it in one test stays in that
        /// test.
        /// </summary>
        private readonly WindowInformation _mainWindow = new WindowInformation { Window = new FQID(Guid.NewGuid(), Guid.Empty) };

        public AdaptiveViewAnalyzerTests()
        {
            // Clears the recorded events and other shared state, so every test starts counting
            // from zero.
            Host.Reset();
        }

        private static List<Tuple<string, Dictionary<string, string>>> Events => ClientControl.Instance.TelemetryClient.Events;

        [Fact]
        public void SendPlayingEvent_ReportsMaxRoundedAverageAndMinWithinTheMinute()
        {
            // At 61 seconds old this sample is outside the one-minute window, so 9 is never the
            // maximum. The samples left are 1, 2 and 2, which give max 2, min 1 and average 5/3 ≈
            // 1.67, rounded to 2.
            _analyzer.AddData(9, Now.AddSeconds(-61));
            _analyzer.AddData(1, Now.AddSeconds(-30));
            _analyzer.AddData(2, Now.AddSeconds(-10));
            _analyzer.AddData(2, Now.AddSeconds(-5));

            _analyzer.SendPlayingEvent(Now, "PlayReverse", _mainWindow);

            var playing = Assert.Single(Events);
            Assert.Equal("AdaptiveView: playing", playing.Item1);
            Assert.Equal(new Dictionary<string, string>
            {
                { "AdaptiveViewMaxConcurrentCameras", "2" },
                { "AdaptiveViewAverageConcurrentCameras", "2" },
                { "AdaptiveViewPlayDirection", "PlayReverse" },
                { "AdaptiveViewWindowState", "Main window" },
                { "AdaptiveViewMinConcurrentCameras", "1" }
            }, playing.Item2);
        }

        [Fact]
        public void SendPlayingEvent_CountsAWindowWithAPlaybackControllerOrNoWindowAsFloating()
        {
            _analyzer.AddData(1, Now);
            // Giving the main window a playback controller turns it into a floating window. A null
            // window below is counted as floating as well.
            _mainWindow.PlaybackControllerFQID = new FQID(Guid.NewGuid(), Guid.Empty);

            _analyzer.SendPlayingEvent(Now, "PlayForward", _mainWindow);
            _analyzer.SendPlayingEvent(Now, "PlayForward", null);

            Assert.All(Events, playing => Assert.Equal("Floating Window", playing.Item2["AdaptiveViewWindowState"]));
            Assert.Equal(2, Events.Count);
        }

        [Fact]
        public void SendCloseEvent_SendsPlayingThenClosed_OrOnlyClosedWithoutData()
        {
            _analyzer.AddData(3, Now);
            _analyzer.SendCloseEvent(Now, "PlayForward", _mainWindow);
            // Two minutes later the only sample has left the window, so this close sends "closed"
            // alone, with no "playing" before it.
            _analyzer.SendCloseEvent(Now.AddMinutes(2), "PlayForward", _mainWindow);

            Assert.Equal(new[] { "AdaptiveView: playing", "AdaptiveView: closed", "AdaptiveView: closed" }, Events.Select(sent => sent.Item1));
        }

        [Fact]
        public void SendOpenEvent_CarriesTheCameraCount()
        {
            _analyzer.SendOpenEvent(7);

            Assert.Equal("7", Assert.Single(Events).Item2["AdaptiveViewTotalCameraCount"]);
        }

        [Fact]
        public void MovingList_RejectsACountOfZero()
        {
            // Zero is not accepted as a camera count.
            Assert.Throws<ArgumentOutOfRangeException>(() => new MovingList(TimeSpan.FromMinutes(1)).AddData(0, Now));
        }
    }
}
