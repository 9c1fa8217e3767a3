/*
 * Turns camera-count samples and view lifecycle calls into named telemetry events. AddData feeds a
 * moving list of concurrent camera counts. SendPlayingEvent first trims that list to the current
 * browse time. It then summarizes the list as max, rounded average and min, and sends those values
 * with the play direction and window state. SendCloseEvent sends that summary before the closed
 * event, while the open, init and shutdown events go straight to the connector.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using VideoOS.Platform.Client;

namespace VideoOS.Plugins.AdaptiveView.Telemetry
{
    public class AdaptiveViewAnalyzer : IAdaptiveViewAnalyzer
    {
        //Event names
        private const string AdaptiveViewInit = "AdaptiveView: initialized";
        private const string AdaptiveViewOpen = "AdaptiveView: opened";
        private const string AdaptiveViewClose = "AdaptiveView: closed";
        private const string AdaptiveViewPlaying = "AdaptiveView: playing";
        private const string AdaptiveViewShutdown = "AdaptiveView: shutdown";

        //Property keys
        private const string AdaptiveViewMaxConcurrentCameras = "AdaptiveViewMaxConcurrentCameras";
        private const string AdaptiveViewAvgConcurrentCameras = "AdaptiveViewAverageConcurrentCameras";
        private const string AdaptiveViewPlayDirection = "AdaptiveViewPlayDirection";
        private const string AdaptiveViewWindowState = "AdaptiveViewWindowState";
        private const string AdaptiveViewTotalCameraCount = "AdaptiveViewTotalCameraCount";
        private const string AdaptiveViewMinConcurrentCameras = "AdaptiveViewMinConcurrentCameras";
        private const string WindowStateFloating = "Floating Window";
        private const string WindowStateMain = "Main window";

        [NotNull]
        private readonly IMovingList _movingList;
        [NotNull]
        private readonly ITelemetryConnector _telemetryConnector;
        public AdaptiveViewAnalyzer([NotNull] ITelemetryConnector telemetryConnector, [NotNull] IMovingList movingList)
        {
            _telemetryConnector = telemetryConnector ?? throw new ArgumentNullException(nameof(telemetryConnector));
            _movingList = movingList;
        }
        /// <summary>
        /// Trimming first makes the summary cover only samples within the list's time span of
        /// currentBrowseTime, not every sample ever added.
        /// </summary>
        public void SendPlayingEvent(DateTime currentBrowseTime, string playDirection, [CanBeNull] WindowInformation windowInformation)
        {
            _movingList.TrimList(currentBrowseTime);

            var average = _movingList.GetAverage();
            var max = _movingList.GetMax();
            var min = _movingList.GetMin();

            // Main window is reported only when a window is present and no playback controller
            // identifier is set. A null windowInformation, a null Window or any controller
            // identifier gives Floating Window.
            var windowState = windowInformation?.Window == null || windowInformation?.PlaybackControllerFQID != null ? WindowStateFloating : WindowStateMain;

            // If the value is out of bounds and 0 just skip this event, unexpected behavior can cause 0 to be send.
            if (average.Equals(0) && max == 0 && min == 0)
            {
                // MovingList.AddData accepts only positive counts, so all three values being zero
                // normally means no samples remain in the window.
                return;
            }

            // Numbers use the invariant culture so they read the same on every client locale.
            // Math.Round uses banker's rounding, so an average of 2.5 is sent as 2 and 3.5 as 4.
            var properties = new Dictionary<string, string> {
                { AdaptiveViewMaxConcurrentCameras, max.ToString(CultureInfo.InvariantCulture) },
                { AdaptiveViewAvgConcurrentCameras, Math.Round(average).ToString(CultureInfo.InvariantCulture) },
                { AdaptiveViewPlayDirection, playDirection },
                { AdaptiveViewWindowState, windowState },
                { AdaptiveViewMinConcurrentCameras, min.ToString(CultureInfo.InvariantCulture) }
            };
            _telemetryConnector.Send(AdaptiveViewPlaying, properties);
        }

        /// <summary>
        /// The last playing summary goes out before the closed event, so the final stretch of
        /// playback is still reported.
        /// </summary>
        public void SendCloseEvent(DateTime currentBrowseTime, string playDirection, WindowInformation windowInformation)
        {
            SendPlayingEvent(currentBrowseTime, playDirection, windowInformation);
            SendEvent(AdaptiveViewClose);
        }

        public void SendShutdownEvent()
        {
            SendEvent(AdaptiveViewShutdown);
        }

        public void AddData(int concurrentCameras, DateTime currentBrowseTime)
        {
            _movingList.AddData(concurrentCameras, currentBrowseTime);
        }

        public void SendOpenEvent(int totalCameras)
        {
            var properties = new Dictionary<string, string> {{AdaptiveViewTotalCameraCount, totalCameras.ToString(CultureInfo.InvariantCulture)}};
            SendEvent(AdaptiveViewOpen, properties);
        }

        public void SendInitEvent()
        {
            SendEvent(AdaptiveViewInit);
        }

        /// <summary>
        /// A null properties dictionary makes the connector call the TrackEvent overload without
        /// properties.
        /// </summary>
        private void SendEvent(string telemetryEvent, Dictionary<string, string> properties = null)
        {
            _telemetryConnector.Send(telemetryEvent, properties);
        }
    }
}
