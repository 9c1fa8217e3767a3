/*
 * Creates one telemetry analyzer per plugin with a one-minute moving list, and hands that same
 * analyzer to every view item manager it generates. Init and shutdown events are sent only in
 * offline mode.
 */
using System;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Plugins.AdaptiveView.Telemetry;

namespace VideoOS.Plugins.AdaptiveView.Client
{
    public class AdaptiveViewItemPlugin : ViewItemPlugin
    {
        [JetBrains.Annotations.NotNull]
        private readonly IAdaptiveViewAnalyzer _adaptiveViewAnalyzer;
        /// <summary>
        /// One minute; this is the span passed to the MovingList the analyzer uses.
        /// </summary>
        private TimeSpan telemetryQueueLength = new TimeSpan(0, 1, 0);

        public AdaptiveViewItemPlugin()
        {
            _adaptiveViewAnalyzer = new AdaptiveViewAnalyzer(new TelemetryConnector(), new MovingList(telemetryQueueLength));
        }

        public override void Init()
        {
            if (EnvironmentManager.Instance.SmartClientInOfflineMode)
            {
                _adaptiveViewAnalyzer.SendInitEvent();
            }
        }

        public override void Close()
        {
            if (EnvironmentManager.Instance.SmartClientInOfflineMode)
            {
                _adaptiveViewAnalyzer.SendShutdownEvent();
            }
        }

        public override Guid Id => AdaptiveViewPluginDefinition.AdaptiveViewItemPluginId;
        public override Image Icon => Icons.Icons.Adaptive_View;
        public override string Name => Resources.Resources.AdaptiveViewItem;

        internal override bool PreventInclusion => true;

        public override ViewItemManager GenerateViewItemManager()
        {
            return new AdaptiveViewItemManager(_adaptiveViewAnalyzer);
        }

        /// <summary>
        /// The setup item is shown only while the Smart Client is in offline mode.
        /// </summary>
        public override bool HideSetupItem => !EnvironmentManager.Instance.SmartClientInOfflineMode;
    }
}
