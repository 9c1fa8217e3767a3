/*
 * Checks when the plug-in definition offers its view item plugin. This happens only in the desktop
 * client, and only when the "SupportTelemetry" option equals "Yes" with case ignored. The tests
 * also check the single log line written when that option fails, the removal of the plugin on
 * Close, and the flags on the export manager.
 */
using VideoOS.Platform;
using VideoOS.Platform.Client;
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
            // With both options set, Init writes no log line.
            Assert.Empty(EnvironmentManager.Instance.LogLines);
        }

        /// <summary>
        /// "yES" matches because case is ignored. "true" and a missing option both leave no plugin
        /// and write one log line.
        /// </summary>
        [Theory]
        [InlineData("yES", 1, 0)]
        [InlineData("true", 0, 1)]
        [InlineData(null, 0, 1)]
        public void Init_ComparesTheOptionIgnoringCaseAndLogsOnceWhenItIsMissingOrNotYes(string value, int viewItemPlugins, int logLines)
        {
            // Removing the key first makes the null case stand for a missing option rather than an
            // empty one.
            EnvironmentManager.Instance.EnvironmentOptions.Remove("SupportTelemetry");
            if (value != null)
            {
                EnvironmentManager.Instance.EnvironmentOptions["SupportTelemetry"] = value;
            }
            var definition = new AdaptiveViewPluginDefinition();

            definition.Init();

            Assert.Equal(viewItemPlugins, definition.ViewItemPlugins.Count);
            Assert.Equal(logLines, EnvironmentManager.Instance.LogLines.Count);
        }

        [Fact]
        public void Init_InAnotherEnvironment_OffersNoneAndLogsNothing()
        {
            // Outside the desktop client the option is never checked, so nothing is logged.
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Administration;
            var definition = new AdaptiveViewPluginDefinition();

            definition.Init();

            Assert.Empty(definition.ViewItemPlugins);
            Assert.Empty(EnvironmentManager.Instance.LogLines);
        }

        [Fact]
        public void Close_RemovesTheViewItemPlugin()
        {
            var definition = new AdaptiveViewPluginDefinition();
            definition.Init();

            definition.Close();

            Assert.Empty(definition.ViewItemPlugins);
        }

        /// <summary>
        /// The export manager is created without calling Init.
        /// </summary>
        [Fact]
        public void GenerateExportManager_ReportsExportPerformedWithPluginFiles()
        {
            var exportManager = new AdaptiveViewPluginDefinition().GenerateExportManager(new ExportParameters());

            Assert.True(exportManager.ExportPerformed);
            Assert.True(exportManager.IncludePluginFilesInExport);
        }
    }
}
