/*
 * Builds an offline desktop-client environment in process, with a camera tree made from the
 * command-line names, then drives the adaptive view plug-in through its definition and the first
 * view item manager it offers. The environment options and the tree are set up before the
 * definition's Init. After printing the manager's cameras, it adds one more camera and sends a
 * configuration-changed message, so a second print shows what the manager reports after the
 * change. It then closes the plug-in and prints the telemetry events and log lines collected along
 * the way.
 */
using System;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using VideoOS.Plugins.AdaptiveView;
using VideoOS.Plugins.AdaptiveView.Client;

namespace AdaptiveViewHost
{
    /// <summary>
    /// Does the desktop client's part, on the stand-in: loads the plug-in, opens one adaptive view
    /// on a system with the cameras named in the arguments, and prints what the plug-in reports.
    /// The view's WPF control is not created: it runs only inside a Windows desktop client.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no camera names there is nothing to show, so it prints the usage and exits with
            // 1.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: dotnet run --project example/AdaptiveViewHost -- <camera name> [<camera name> ...]");
                return 1;
            }

            var environment = EnvironmentManager.Instance;
            environment.EnvironmentType = EnvironmentType.SmartClient;
            environment.SmartClientInOfflineMode = true;
            // Options are plain strings keyed by name, and both are set before the definition's
            // Init.
            environment.EnvironmentOptions["SupportTelemetry"] = "Yes";
            environment.EnvironmentOptions["ViewControlSupportChangeLayout"] = "Yes";

            // The camera tree: the system, one server, one hardware level and the named cameras.
            var hardware = NewCameraTreeItem("Hardware");
            var server = NewCameraTreeItem("Server");
            var system = NewCameraTreeItem("System");
            server.GetChildren().Add(hardware);
            system.GetChildren().Add(server);
            // Each name gets its own new GUID, so two equal names still give two unequal FQIDs.
            hardware.GetChildren().AddRange(args.Select(NewCameraTreeItem));
            // Only the top item is registered, because the rest of the tree hangs off its children
            // lists.
            VideoOS.Platform.Configuration.Instance.SystemItems.Add(system);

            var definition = new AdaptiveViewPluginDefinition();
            definition.Init();
            Console.WriteLine($"Plug-in: {definition.Name}, by {definition.Manufacturer}");
            Console.WriteLine($"View items: {string.Join(", ", definition.ViewItemPlugins.Select(plugin => plugin.Name))}");

            // First throws if the definition lists no view item plug-ins.
            var viewItemPlugin = definition.ViewItemPlugins.First();
            viewItemPlugin.Init();
            var manager = (AdaptiveViewItemManager)viewItemPlugin.GenerateViewItemManager();
            manager.PropertiesLoaded();
            PrintCameras(manager);

            // The name continues the numbering, so two arguments give "Camera 3". It goes into the
            // hardware item's own child list, which is already in the registered tree.
            hardware.GetChildren().Add(NewCameraTreeItem($"Camera {args.Length + 1}"));
            // The message goes to every receiver filed under this id, with null destination and
            // sender, and their answers are dropped.
            environment.SendMessage(new Message(MessageId.System.SystemConfigurationChangedIndication));
            Console.WriteLine("After a camera was added:");
            PrintCameras(manager);

            var exportManager = definition.GenerateExportManager(new ExportParameters());
            Console.WriteLine($"Export: performed {exportManager.ExportPerformed}, plug-in files included {exportManager.IncludePluginFilesInExport}, progress {exportManager.Progress}");

            viewItemPlugin.Close();
            definition.Close();

            Console.WriteLine("Telemetry:");
            foreach (var trackedEvent in ClientControl.Instance.TelemetryClient.Events)
            {
                // Item2 is null for an event tracked without properties, so it prints as nothing.
                var properties = trackedEvent.Item2?.Select(property => $"{property.Key}={property.Value}") ?? Enumerable.Empty<string>();
                // TrimEnd drops the trailing space left when an event has no properties.
                Console.WriteLine($"  {trackedEvent.Item1} {string.Join(" ", properties)}".TrimEnd());
            }

            Console.WriteLine($"Log: {environment.LogLines.Count} line(s)");
            environment.LogLines.ForEach(line => Console.WriteLine($"  {line}"));
            return 0;
        }

        private static Item NewCameraTreeItem(string name)
        {
            // Every node gets Kind.Camera, including the system, server and hardware levels.
            return new Item(new FQID(Guid.NewGuid(), Kind.Camera), name);
        }

        private static void PrintCameras(AdaptiveViewItemManager manager)
        {
            Console.WriteLine($"Cameras: {string.Join(", ", manager.ConfigItems.Select(item => item.Name))} ({manager.TotalAmountOfCamera} in all)");
        }
    }
}
