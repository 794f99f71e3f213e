/*
 * Pairs a DashboardItem with a dashboard provider plugin, holding the plugin only through a
 * WeakReference so this object does not keep it alive. Plugin returns null once the target has
 * been collected, and setting it to null stores a reference to null.
 */
using SelvoNor.ViewCore.Controls;
using SelvoNor.ViewCore.Interfaces;
using System;

namespace SelvoNor.ViewCore
{
    public class DashboardItemPluginResolver
    {
        private WeakReference plugin;

        public DashboardItemPluginResolver(DashboardItem item, IPluginDashboardProvider plugin)
        {
            this.Plugin = plugin;
            this.Item = item;
        }

        public IPluginDashboardProvider Plugin
        {
            get
            {
                if (plugin != null && plugin.IsAlive)
                {
                    return (IPluginDashboardProvider)plugin.Target;
                }
                return null;
            }
            set
            {
                this.plugin = new WeakReference(value);
            }
        }

        public DashboardItem Item
        {
            get;
            set;
        }
    }
}
