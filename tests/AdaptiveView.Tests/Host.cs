using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Adds the system's camera tree, system, server and hardware, with this many cameras under
        /// the hardware, and returns the hardware's list of cameras.
        /// </summary>
        internal static List<Item> AddCameraTree(int cameras)
        {
            var system = NewCamera();
            var server = NewCamera();
            var hardware = NewCamera();
            system.GetChildren().Add(server);
            server.GetChildren().Add(hardware);
            hardware.GetChildren().AddRange(Enumerable.Range(0, cameras).Select(_ => NewCamera()));
            VideoOS.Platform.Configuration.Instance.SystemItems.Add(system);
            return hardware.GetChildren();
        }

        internal static Item NewCamera()
        {
            return new Item(new FQID(Guid.NewGuid(), Kind.Camera), "Camera");
        }
    }
}
