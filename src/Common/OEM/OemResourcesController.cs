using System.Reflection;

namespace VideoOS.Plugins.Common.OEM
{
    /// <summary>
    /// Gives the names that the build stamps on the plug-in's assembly.
    /// </summary>
    public class OemResourcesController
    {
        /// <summary>
        /// The company of the assembly, set by Company in the project file.
        /// </summary>
        public string ManufacturerName
        {
            get { return typeof(OemResourcesController).Assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company; }
        }
    }
}
