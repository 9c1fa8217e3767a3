// Stand-in for the desktop client's plug-in library (VideoOS.Platform), written from the
// plug-in's calls alone; the client itself loads the definition and calls its members.
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>
    /// Base of the one class per plug-in that the client loads.
    /// </summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract Guid SharedNodeId { get; }
        public abstract Image Icon { get; }
        public abstract string Name { get; }
        public abstract string Manufacturer { get; }
        public abstract bool ExcludeFromAboutBox { get; }
        public abstract bool UserControlFillEntirePanel { get; }
        public abstract bool IncludeInExport { get; }
        public abstract List<ViewItemPlugin> ViewItemPlugins { get; }
        public abstract List<string> PluginDefinedMessageIds { get; }
        public abstract List<Admin.SecurityAction> SecurityActions { get; set; }

        public abstract ExportManager GenerateExportManager(ExportParameters exportParameters);
        public abstract void Init();
        public abstract void Close();
    }
}
