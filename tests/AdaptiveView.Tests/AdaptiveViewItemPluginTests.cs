/*
 * Checks that the view item plugin sends "initialized" on Init and "shutdown" on Close to the
 * client's telemetry, in that order, only in offline mode. Online, it sends nothing.
 */
using System.Linq;
using VideoOS.Platform;
using VideoOS.Plugins.AdaptiveView.Client;
using Xunit;

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    public class AdaptiveViewItemPluginTests
    {
        public AdaptiveViewItemPluginTests()
        {
            Host.Reset();
        }

        [Theory]
        [InlineData(true, new[] { "AdaptiveView: initialized", "AdaptiveView: shutdown" })]
        [InlineData(false, new string[0])]
        public void InitAndClose_SendLifeEventsToTheClientsTelemetryOnlyOffline(bool offline, string[] events)
        {
            EnvironmentManager.Instance.SmartClientInOfflineMode = offline;
            var definition = new AdaptiveViewPluginDefinition();
            definition.Init();
            var viewItemPlugin = definition.ViewItemPlugins.Single();

            viewItemPlugin.Init();
            viewItemPlugin.Close();

            // Compares names in the order they were sent.
            Assert.Equal(events, ClientControl.Instance.TelemetryClient.Events.Select(trackedEvent => trackedEvent.Item1));
        }
    }
}
