using System.Collections.Generic;

namespace VideoOS.Plugins.AdaptiveView.Telemetry
{
    /// <summary>
    /// Helper class to make sending events easier.
    /// </summary>
    public interface ITelemetryConnector
    {
        /// <summary>
        /// Send an event with values.
        /// </summary>
        /// <param name="telemetryEvent">Name of the event.</param>
        /// <param name="telemetryProperties">Values to send with the event.</param>
        void Send(string telemetryEvent, Dictionary<string, string> telemetryProperties = null);
    }
}
