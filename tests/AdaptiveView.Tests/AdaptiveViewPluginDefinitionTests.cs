using VideoOS.Platform;
using Xunit;

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    public class AdaptiveViewPluginDefinitionTests
    {
        public AdaptiveViewPluginDefinitionTests()
        {
            Host.Reset();
        }

        [Fact]
        public void Init_InDesktopClientWithBothOptions_OffersOneViewItemPlugin()
        {
            var definition = new AdaptiveViewPluginDefinition();

            definition.Init();

            Assert.Single(definition.ViewItemPlugins);
            Assert.Empty(EnvironmentManager.Instance.LogLines);
        }

        [Fact]
        public void Init_WithOneOptionMissing_OffersNoViewItemPlugin()
        {
            EnvironmentManager.Instance.EnvironmentOptions.Remove("SupportTelemetry");
            var definition = new AdaptiveViewPluginDefinition();

            definition.Init();

            Assert.Empty(definition.ViewItemPlugins);
        }
    }
}
