/*
 * Supplies the camera list and stored settings for an adaptive view item. After properties load,
 * the item list comes from the plugin's item configurations or, if there are none, from cameras
 * under the first hardware device, and the settings are read from one property. In offline mode a
 * system configuration change rebuilds the camera list. The user control built here gets this
 * manager, the shared analyzer and new sort, sequence and layout managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using VideoOS.Plugins.AdaptiveView.Configuration;
using VideoOS.Plugins.AdaptiveView.Factories;
using VideoOS.Plugins.AdaptiveView.Telemetry;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public class AdaptiveViewItemManager : ViewItemManager
    {
        [NotNull] 
        private readonly IAdaptiveViewAnalyzer _adaptiveViewAnalyzer;
        /// <summary>
        /// Upper bound on how many cameras GetCameras returns; cameras beyond it are left out but
        /// still counted.
        /// </summary>
        internal const int MaxCameraLimit = 100;

        [NotNull]
        private List<Item> _configItems = new List<Item>();

        [NotNull] internal PluginConfiguration Configuration { get; private set; } =
            new PluginConfiguration();

        [NotNull]
        public List<Item> ConfigItems => _configItems;

        /// <summary>
        /// Set by GetCameras to the hardware item's full child count, so with more than 100 cameras
        /// it exceeds ConfigItems.Count.
        /// </summary>
        [NotNull]
        public int TotalAmountOfCamera { get; private set; }

        public AdaptiveViewItemManager([NotNull] IAdaptiveViewAnalyzer adaptiveViewAnalyzer) : base("AdaptiveViewItemManager")
        {
            _adaptiveViewAnalyzer = adaptiveViewAnalyzer ?? throw new ArgumentNullException(nameof(adaptiveViewAnalyzer));

            // The handler is registered only in offline mode; otherwise a configuration change
            // does not refresh the camera list.
            if (EnvironmentManager.Instance.SmartClientInOfflineMode)
            {
                EnvironmentManager.Instance.RegisterReceiver(ConfigurationChangedHandler, new MessageIdFilter(MessageId.System.SystemConfigurationChangedIndication));
            }
        }

        public override System.Collections.Generic.IEnumerable<FQID> RelatedCameraIds => ConfigItems.Select(t => t.FQID);


        private object ConfigurationChangedHandler(Message message, FQID destination, FQID sender)
        {
            // Replaces the list, including one taken from item configurations, and saves
            // properties; the stored Configuration is left untouched.
            _configItems = GetCameras(MaxCameraLimit).ToList();
            SaveProperties();
            return null;
        }

        private void ReadConfiguration()
        {
            // Deserialize turns a missing or empty property into a fresh default configuration.
            var data = GetProperty(PluginConfiguration.ConfigurationPropertyName);
            Configuration = PluginConfiguration.Deserialize(data);
        }

        public void SaveConfiguration()
        {
            // Writes nothing unless an add, update or removal set the dirty flag; the flag is
            // cleared only after the properties are saved.
            if (Configuration.IsDirty)
            {
                var configuration = Configuration.Serialize();
                SetProperty(PluginConfiguration.ConfigurationPropertyName, configuration);
                SaveProperties();
                Configuration.ClearDirty();
            }
        }

        public override void PropertiesLoaded()
        {
            var items = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(AdaptiveViewPluginDefinition.AdaptiveViewPluginId,
                null, AdaptiveViewPluginDefinition.AdaptiveViewPluginKind);
            
            // A null result takes the else branch, because null > 0 is false.
            if (items?.Count > 0)
            {
                _configItems = items;
            }
            else
            {
                _configItems = GetCameras(MaxCameraLimit).ToList();
            }

            ReadConfiguration();
        }

        [NotNull]
        private IEnumerable<Item> GetCameras(int howMany)
        {
            // Follows only the first item at each level: system, then its first server, then that
            // server's first hardware. First throws if any level is empty, and cameras on other
            // servers or devices are never picked up.
            var systemItem =
                VideoOS.Platform.Configuration
                    .Instance
                    .GetItemsByKind(Kind.Camera, ItemHierarchy.SystemDefined)
                    .First();

            var serverItem =
                systemItem
                .GetChildren()
                .First();

            var hardwareItem =
                serverItem
                .GetChildren()
                .First();

            var cameras = hardwareItem.GetChildren().Take(howMany);
            // The children are fetched again to count them; with 130 cameras, 100 are returned and
            // the total is 130.
            TotalAmountOfCamera = hardwareItem.GetChildren().Count;

            return cameras;
        }

        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            var sortStrategyFactory = new SortStrategyFactory();
            var cameraSortManager = new CameraSortManager(sortStrategyFactory);
            var sequenceManager = new SequenceManager();
            var viewLayoutManager = new ViewLayoutManager();

            return new AdaptiveViewUserControl(this, sequenceManager, viewLayoutManager, cameraSortManager, _adaptiveViewAnalyzer);
        }
    }
}
