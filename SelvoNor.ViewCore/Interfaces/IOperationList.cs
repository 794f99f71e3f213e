namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Delegate for every operation handler; the spelling "Hander" is part of the public type name,
    /// and renaming it breaks every plug-in that uses it.
    /// </summary>
    public delegate void PluginOperationEventHander(object sender, SelvoNor.ViewCore.EventArguments.PluginOperationArguments args);
    /// <summary>
    /// Interface that is used by a plugin to register operations with the main framework.
    /// Call this method for every operation that the plugin submits to the framework.
    /// </summary>
    public interface IOperationList
    {
        /// <summary>
        /// Adds control to the list of operations that can be executed by the user.
        /// </summary>
        /// <param name="operationDescription">What the operation does.</param>
        /// <param name="handler">The event handler of the Plugin method that gets called when the the operation is activated.</param>
        void AddOperation(string operationDescription, PluginOperationEventHander handler);
        /// <summary>
        /// Adds control to the list of operations that can be executed by the user.
        /// </summary>
        /// <param name="operationDescription">What the operation does.</param>
        /// <param name="handler">The event handler of the Plugin method that gets called when the the operation is activated.</param>
        /// <param name="permission">What permission (if any) is needed to use this operation.</param>
        void AddOperation(string operationDescription, PluginOperationEventHander handler, string permission);
        /// <summary>
        /// Adds control to the list of operations that can be executed by the user.
        /// </summary>
        /// <param name="operationDescription">What the operation does.</param>
        /// <param name="handler">The event handler of the Plugin method that gets called when the the operation is activated.</param>
        /// <param name="permissions">All permissions that are needed to use this operation.</param> 
        void AddOperation(string operationDescription, PluginOperationEventHander handler, string[] permissions);
        /// <summary>
        /// Adds control to the list of operations that can be executed by the user.
        /// </summary>
        /// <param name="operationDescription">What the operation does.</param>
        /// <param name="operationKey">The reference key to the operation.</param>
        /// <param name="canReturnView">True if the operation might return a view</param>
        /// <param name="globalScope">If true the operation can be executed at anytime, otherwise it is context sensitive</param>
        /// <param name="handler">The event handler of the Plugin method that gets called when the the operation is activated.</param>
        /// <param name="permission">What permission (if any) is needed to use this operation.</param>
        void AddOperation(string operationDescription, string operationKey, bool globalScope, bool canReturnView, PluginOperationEventHander handler, string permission);
        /// <summary>
        /// Adds control to the list of operations that can be executed by the user.
        /// </summary>
        /// <param name="operationDescription">What the operation does.</param>
        /// <param name="operationKey">The reference key to the operation.</param>
        /// <param name="canReturnView">True if the operation is a report or setting window</param>
        /// <param name="globalScope">If true the operation can be executed at anytime, otherwise it is context sensitive</param>
        /// <param name="handler">The event handler of the Plugin method that gets called when the the operation is activated.</param>
        /// <param name="permissions">All permissions that are needed to use this operation.</param> 
        void AddOperation(string operationDescription, string operationKey, bool globalScope, bool canReturnView, PluginOperationEventHander handler, string[] permissions);
    }
}
