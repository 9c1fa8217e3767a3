using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    /// <summary>
    /// Puts the stand-in's shared state back to a desktop client, offline, with both options that
    /// the plug-in needs, and no items, log lines, telemetry or recordings.
    /// </summary>
    internal static class Host
    {
        internal static void Reset()
        {
            var environment = EnvironmentManager.Instance;
            environment.EnvironmentType = EnvironmentType.SmartClient;
            environment.SmartClientInOfflineMode = true;
            environment.EnvironmentOptions.Clear();
            environment.EnvironmentOptions["SupportTelemetry"] = "Yes";
            environment.EnvironmentOptions["ViewControlSupportChangeLayout"] = "Yes";
            environment.LogLines.Clear();
            ClientControl.Instance.TelemetryClient.Events.Clear();
            VideoOS.Platform.Configuration.Instance.SystemItems.Clear();
            VideoOS.Platform.Configuration.Instance.ItemConfigurations.Clear();
            SequenceDataSource.Recordings.Clear();
        }
    }
}
