// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone: it builds view controls and keeps the telemetry that is tracked.
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>
    /// The client's services to a plug-in.
    /// </summary>
    public class ClientControl
    {
        public static ClientControl Instance { get; } = new ClientControl();

        public TelemetryClient TelemetryClient { get; } = new TelemetryClient();

        public ViewControl GenerateViewControl(List<ViewControlItem> items, List<Rectangle> rectangles, WindowInformation windowInformation)
        {
            var viewControl = new ViewControl();
            viewControl.ChangeLayout(items, rectangles);
            return viewControl;
        }
    }

    /// <summary>
    /// Keeps every tracked event, with its properties, in order for the host's side.
    /// </summary>
    public class TelemetryClient
    {
        public List<Tuple<string, Dictionary<string, string>>> Events { get; } = new List<Tuple<string, Dictionary<string, string>>>();

        public void TrackEvent(string eventName)
        {
            TrackEvent(eventName, null);
        }

        public void TrackEvent(string eventName, Dictionary<string, string> properties)
        {
            Events.Add(Tuple.Create(eventName, properties));
        }
    }
}
