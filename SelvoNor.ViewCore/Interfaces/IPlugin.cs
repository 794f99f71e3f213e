using SelvoNor.DataLayer.GenericConnector.Interfaces;


namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// The required methods that must be supported by a plugin to be registered.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// The description of the plugin.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// This method is called by the main framework to determine if a plugin implements 
        /// a certain feature.
        /// </summary>
        /// <param name="sender">The object that is sending the message is allowed to be NULL.</param>
        /// <param name="message">The message that is to be sent.</param>
        /// <param name="parameters">The parameters that is parsed to the message.</param>
        /// <returns>true if the plugin implements this feature.</returns>
        bool ImplementsFeature(object sender, string message, object parameters);

        /// <summary>
        /// This method is called by the main framework to send messages to the plugin.
        /// 
        /// The plugin is expected to call ImplementsFeature to check if it has the needed feature
        /// before calling this function.
        /// </summary>
        /// <param name="sender">The object that is sending the message is allowed to be NULL.</param>
        /// <param name="message">The message that is to be sent.</param>
        /// <param name="parameters">The parameters that is parsed to the message.</param>
        /// <returns>any object, null if message is not handled.</returns>
        object Message(object sender, string message, object parameters);

        /// <summary>
        /// This method is called by the main framework to let the plugin release all the allocated
        /// resources.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Builds the callbacks by querying the plugin for each ability
        /// </summary>
        /// <param name="operations">Operations Interface</param>
        void GetOperations(IOperationList operations);
        
        /// <summary>
        /// This method is called by the main framework to send reference for the plugin to use.
        /// </summary>
        /// <param name="dataModel">The database connection to use for all database calls</param>
        void Init(IConnectionManager dataModel, IApplicationCallbacks frameworkCallbacks);
    }
}
