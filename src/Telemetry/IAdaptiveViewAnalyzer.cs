/*
 * Declares telemetry calls: recording camera counts with a browse time, and sending init, open,
 * playing, close and shutdown events, where playing and close carry a direction string and window
 * information.
 */
using System;
using VideoOS.Platform.Client;

namespace VideoOS.Plugins.AdaptiveView.Telemetry
{
    public interface IAdaptiveViewAnalyzer
    {
        void AddData(int concurrentCameras, DateTime currentBrowseTime);
        void SendPlayingEvent(DateTime currentBrowseTime, string playDirection, WindowInformation windowInformation);
        void SendCloseEvent(DateTime currentBrowseTime, string playDirection, WindowInformation windowInformation);
        void SendShutdownEvent();
        void SendInitEvent();
        void SendOpenEvent(int totalCameras);
    }
}
