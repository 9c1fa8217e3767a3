using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using System.Drawing;
using VideoOS.Plugins.AdaptiveView.Client;
using VideoOS.Plugins.AdaptiveView.Icons;
using VideoOS.Plugins.Common.OEM;

namespace VideoOS.Plugins.AdaptiveView
{
    /// <summary>
    /// All plugins must have one (and only one) class inherited from PluginDefinition
    /// </summary>
    public class AdaptiveViewPluginDefinition : PluginDefinition
    {
        /// <summary>
        /// Option keys looked up in EnvironmentOptions; both must be present and set to "Yes" (any
        /// case) for the view item to be registered in Init.
        /// </summary>
        private const string _optionMipSupportTelemetry = "SupportTelemetry";
        private const string _optionMipViewControlSupportChangeLayout = "ViewControlSupportChangeLayout";

        /// <summary>
        /// Fixed identities for the plugin, its kind and its view item; changing them would make
        /// previously saved views and settings refer to an unknown plugin.
        /// </summary>
        internal static Guid AdaptiveViewPluginId = new Guid("f7e69ec5-ad8e-4aa8-b493-4559f8a1f161");
        internal static Guid AdaptiveViewPluginKind = new Guid("b8852fc7-66b5-47c5-987d-aa56ee17c935");
        internal static Guid AdaptiveViewItemPluginId = new Guid("ff9120c5-a7aa-4bb3-837b-d1505dd7004c");

        private readonly OemResourcesController _oemResourcesController = new OemResourcesController();

        /// <summary>
        /// Stays empty until Init finds both required options, so outside the desktop client or
        /// without those features the plugin exposes no view item.
        /// </summary>
        private readonly List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();
        private readonly List<string> _messageIdStrings = new List<string>();

        private readonly List<VideoOS.Platform.Admin.SecurityAction> _securityActions = new List<VideoOS.Platform.Admin.SecurityAction>();

        /// <summary>
        /// Gets the static Plugin Id
        /// </summary>
        public override Guid Id
        {
            get { return AdaptiveViewPluginId; }
        }

        /// <summary>
        /// Gets the static Plugin Id
        /// </summary>
        public override Guid SharedNodeId
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Gets the Plugin Icon. This icon is shown on the plugins tab in options and also in the about box
        /// </summary>
        public override Image Icon
        {
            get { return TreeNodeImage; }
        }

        /// <summary>
        /// Gets the plugin's name
        /// </summary>
        public override string Name
        {
            get { return "AdaptiveViewPlugin"; }
        }

        /// <summary>
        /// Gets the plugin's manufacturer name
        /// </summary>
        public override string Manufacturer
        {
            get { return _oemResourcesController.ManufacturerName; }
        }

        /// <summary> 
        /// Gets a value indicating whether the plugin definition is excluded from the AboutBox
        /// </summary>
        /// <value>true if it to be excluded; false otherwise.</value>
        public override bool ExcludeFromAboutBox
        {
            get { return true; }
        }

        /// <summary> 
        /// Gets a value indicating whether the plugin wants to fill the whole window 
        /// </summary>
        /// <value>true if it to be fill; false otherwise.</value>
        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }

        /// <summary> 
        /// Gets a value indicating whether to include this plugin or not in an export
        /// </summary>
        /// <value>false if not to be included; true otherwise.</value>
        public override bool IncludeInExport
        {
            get { return true;  }
        }

        /// <summary>
        /// Defines the export manager used by this plugin definition.
        /// Export manager has meta data about UI behavior and functionality when exporting. GenerateExportManager() defines what type of ExportManager the plugin uses.
        /// </summary>
        /// <param name="exportParameters">The export parameters.</param>
        /// <returns></returns>
        public override ExportManager GenerateExportManager(ExportParameters exportParameters)
        {
            return new DataExportManager(exportParameters);
        }

        /// <summary>
        /// Gets the view item plugins that are supported by the current plugin
        /// </summary>
        public override List<ViewItemPlugin> ViewItemPlugins => _viewItemPlugins;

        /// <summary>
        /// Gets the string message IDs that are defined by the current plugin
        /// </summary>
        public override List<string> PluginDefinedMessageIds => _messageIdStrings;

        /// <summary>
        /// Security Actions that will show up in management client
        /// </summary>
        public override List<VideoOS.Platform.Admin.SecurityAction> SecurityActions
        {
            get => _securityActions;
            // The assigned value is discarded; the getter always returns the same list created
            // with this object.
            set
            {
                // added to satisfy sonarqube smell, dummy action
            }
        }

        internal static Image TreeNodeImage
        {
            get { return Icons.Icons.Adaptive_View; }
        }

        /// <summary>
        /// Called when the plugin is guaranteed to be loaded in the environment.
        /// 
        /// The plugin initialization should be done in the Init() method instead of plain constructor.
        /// 
        /// When calling most functionality of the framework, an environment must exist. This means you can not do such work 
        /// in the constructor of the plugin.
        /// </summary>
        public override void Init()
        {
            // Only the desktop client gets the view item; every other environment returns here
            // with no view item registered and nothing logged.
            if (EnvironmentManager.Instance.EnvironmentType != EnvironmentType.SmartClient)
                return;
            // Both options are required together; if either is absent or not "Yes", one log entry
            // is written and no view item is added.
            if (IsOptionAvailable(EnvironmentManager.Instance.EnvironmentOptions, _optionMipViewControlSupportChangeLayout) &&
                IsOptionAvailable(EnvironmentManager.Instance.EnvironmentOptions, _optionMipSupportTelemetry))
            {
                var adaptiveViewItemPlugin = new AdaptiveViewItemPlugin();
                _viewItemPlugins.Add(adaptiveViewItemPlugin);
            }
            else
            {
                EnvironmentManager.Instance.Log(GetType().FullName, true, "Init()",
                    $"Plugin cannot start: depends on missing features {_optionMipViewControlSupportChangeLayout} and {_optionMipSupportTelemetry}.");
            }
        }

        /// <summary>
        /// A missing key and any value other than "Yes" (compared ignoring case) both count as
        /// unavailable, so "yes" passes while "true" or "1" do not.
        /// </summary>
        private static bool IsOptionAvailable([NotNull] Dictionary<string, string> options, string key)
        {
            return options.TryGetValue(key, out var value) && string.Compare(value, "Yes", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Called when a plugin is coming to and end, for example when the integration to a system is removed.
        /// 
        /// Explicitly release all resources the plugin currently has allocated after this method is called.
        /// </summary>
        public override void Close()
        {
            // Clearing the list removes the view item, so a later Init call would add a fresh one
            // rather than a duplicate.
            _viewItemPlugins.Clear();
        }
    }
}
