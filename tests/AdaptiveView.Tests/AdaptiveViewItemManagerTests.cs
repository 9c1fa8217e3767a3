/*
 * Builds the view item manager through the plug-in definition and checks how it picks cameras when
 * properties load. Saved item configurations win; otherwise it takes up to 100 cameras from the
 * camera tree and counts all of them. The tests also cover refilling the list when the system
 * configuration changes and saving only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Plugins.AdaptiveView.Client;
using Xunit;

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    public class AdaptiveViewItemManagerTests
    {
        public AdaptiveViewItemManagerTests()
        {
            Host.Reset();
        }

        /// <summary>
        /// Single throws unless Init offered exactly one view item plugin, so this needs the
        /// desktop, offline and option state that Host.Reset sets.
        /// </summary>
        private static AdaptiveViewItemManager GenerateManager()
        {
            var definition = new AdaptiveViewPluginDefinition();
            definition.Init();
            return (AdaptiveViewItemManager)definition.ViewItemPlugins.Single().GenerateViewItemManager();
        }

        [Fact]
        public void PropertiesLoaded_WithItemConfigurations_TakesThem()
        {
            Host.AddCameraTree(2);
            var configured = new Item(new FQID(Guid.NewGuid(), AdaptiveViewPluginDefinition.AdaptiveViewPluginKind), "Configured");
            // The two cameras in the tree are ignored once item configurations exist for the
            // plug-in id.
            VideoOS.Platform.Configuration.Instance.ItemConfigurations[AdaptiveViewPluginDefinition.AdaptiveViewPluginId] = new List<Item> { configured };
            var manager = GenerateManager();

            manager.PropertiesLoaded();

            Assert.Equal(new[] { configured }, manager.ConfigItems);
            Assert.Equal(new[] { configured.FQID }, manager.RelatedCameraIds);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PropertiesLoaded_WithoutItemConfigurations_TakesTheFirst100CamerasAndCountsAll(bool lookupGivesNull)
        {
            // Whether the key is missing or holds null, the manager falls back to the camera tree.
            var cameras = Host.AddCameraTree(101);
            if (lookupGivesNull)
                VideoOS.Platform.Configuration.Instance.ItemConfigurations[AdaptiveViewPluginDefinition.AdaptiveViewPluginId] = null;
            var manager = GenerateManager();

            manager.PropertiesLoaded();

            // With 101 cameras, only the first 100 are kept, in tree order, but
            // TotalAmountOfCamera still counts 101.
            Assert.Equal(cameras.Take(100), manager.ConfigItems);
            Assert.Equal(cameras.Take(100).Select(camera => camera.FQID), manager.RelatedCameraIds);
            Assert.Equal(101, manager.TotalAmountOfCamera);
        }

        [Theory]
        [InlineData(true, 3, 1)]
        [InlineData(false, 2, 0)]
        public void SystemConfigurationChanged_RefillsAndSavesTheViewOnlyOffline(bool offline, int cameras, int saves)
        {
            EnvironmentManager.Instance.SmartClientInOfflineMode = offline;
            var tree = Host.AddCameraTree(2);
            var manager = GenerateManager();
            manager.PropertiesLoaded();
            var saved = 0;
            manager.PropertyChangedEvent += (sender, args) => saved++;
            // This camera is added after loading, so only a refill can bring the count to 3.
            tree.Add(Host.NewCamera());

            // Offline, the message refills the list and raises one PropertyChangedEvent to save
            // the view. Online, the list stays at 2 and nothing is raised.
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.System.SystemConfigurationChangedIndication));

            Assert.Equal(cameras, manager.ConfigItems.Count);
            Assert.Equal(saves, saved);
        }

        [Fact]
        public void SaveConfiguration_WritesOnlyWhenDirty_AndANewManagerReadsTheTileSettingsBack()
        {
            var cameras = Host.AddCameraTree(1);
            var manager = GenerateManager();
            manager.PropertiesLoaded();
            // Nothing has changed yet, so nothing is written.
            manager.SaveConfiguration();
            Assert.Empty(manager.SavedProperties);

            manager.Configuration.AddOrUpdateViewItem(cameras[0], "tile settings");
            manager.SaveConfiguration();

            // A fresh manager fed the saved properties has to rebuild the tile data, and the first
            // manager's configuration is clean after saving.
            var reopened = GenerateManager();
            reopened.LoadProperties(manager.SavedProperties);
            reopened.PropertiesLoaded();
            Assert.Equal("tile settings", reopened.Configuration.FindViewItem(cameras[0]).Data);
            Assert.False(manager.Configuration.IsDirty);
        }
    }
}
