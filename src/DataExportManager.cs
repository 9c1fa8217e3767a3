using System;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;

namespace VideoOS.Plugins.AdaptiveView
{
    /// <summary>
    /// Description of DataExportManager.
    /// </summary>
    internal class DataExportManager : ExportManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataExportManager"/> class.
        /// </summary>
        /// <param name="exportParameters">The export parameters.</param>
        public DataExportManager(ExportParameters exportParameters) : base(exportParameters) { }

        /// <summary>
        /// Export has been starting.
        /// This can be used to initialize external components before export actually starts.
        /// </summary>
        public override void ExportStarting() {}

        /// <summary>
        /// Export failed
        /// All links already created should be removed.
        /// This can be used to uninitialize external components which should only be run until export is complete/cancelled/failed.
        /// </summary>
        public override void ExportFailed() {}

        /// <summary>
        /// Export was cancelled.
        /// </summary>
        public override void ExportCancelled() {}

        /// <summary>
        /// Export has completed
        /// All final setup should be completed in this method.
        /// Only exporttype.Light is required to implement this functionality.
        /// </summary>
        public override void ExportComplete() {}

        /// <summary>
        /// Gets a value indicating whether this instance has export performed what it was supposed to do.
        /// --
        /// In ExportTypeLight this would describe if the export has been completed successfully.
        /// In ExportTypeNormal this would describe if all underlying export components has been finished successfully.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if export has been performed; otherwise, <c>false</c>.
        /// </value>
        public override bool ExportPerformed
        {
            // Reported as performed even though this manager does nothing, so it never holds up or
            // fails an export.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the plugin should include the plugin files in the export
        /// </summary>
        /// <value>
        /// 	<c>true</c> if plugin files should be exported; otherwise, <c>false</c>.
        /// </value>
        public override bool IncludePluginFilesInExport
        {
            // Plugin files are always included, so the exported material carries this plugin
            // alongside the recording.
            get { return true; }
        }

        /// <summary>
        /// Gets the progress
        /// </summary>
        /// <value>the progress</value>
        public override int Progress
        {
            // Always 100, because there is no export work to track.
            get { return 100; }
        }

        /// <summary>
        /// Gets the last error message.
        /// </summary>
        /// <value>The last error message.</value>
        public override string LastErrorMessage
        {
            get { return string.Empty; }
        }
    }
}
