using System;
using SelvoNor.ViewCore.Interfaces;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Event arguments for a plugin that was loaded
    /// </summary>
    public class LoadPluginArguments : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plugin">The plugin that was loaded</param>
        public LoadPluginArguments(IPlugin plugin)
            : base()
        {
            this.plugin = plugin;
        }

        /// <summary>
        /// The plugin that was loaded
        /// </summary>
        public IPlugin Plugin { get { return plugin; } }

        private IPlugin plugin;
    }
}
