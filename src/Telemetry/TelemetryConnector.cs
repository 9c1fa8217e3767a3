/*
 * Forwards a telemetry event to the platform's telemetry client, and uses the overload with
 * properties only when a dictionary is supplied.
 */
using System.Collections.Generic;
using VideoOS.Platform;

namespace VideoOS.Plugins.AdaptiveView.Telemetry
{
    public class TelemetryConnector : ITelemetryConnector
    {
        public void Send(string telemetryEvent, Dictionary<string, string> telemetryProperties = null)
        {
            if (telemetryProperties != null)
            {
                ClientControl.Instance.TelemetryClient.TrackEvent(telemetryEvent, telemetryProperties);
            }
            else
            {
                ClientControl.Instance.TelemetryClient.TrackEvent(telemetryEvent);
            }
        }
    }
}
