using System;
using System.Collections.Generic;

namespace SelvoNor.ViewCore.Interfaces
{

    /// <summary>
    /// Interface that is needed to be implemented by a plugin that wants to add ContextStyleDescriptors
    /// 
    /// Call the AddContext function with one ot multiple ContextStyleDescriptors for each style descriptor the plugin has.
    /// </summary>
    public interface IPluginContextStyleProvider
    {
        /// <summary>
        /// Function that is called upon by the main system to find out what contexts the plugin add.
        /// </summary>
        /// <param name="contexts">The dictionary of context styles to add to</param>
        void AddContexts(Dictionary<Guid, ContextStyleDescriptor> contexts);
    }
}
