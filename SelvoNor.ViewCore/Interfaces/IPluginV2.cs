using System.Collections.Generic;

namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// Adds hooks for login, logout and ordered shutdown to IPlugin.
    /// </summary>
    public interface IPluginV2 : IPlugin
    {
        /// <summary>
        /// Function called after the user has logged into the system.
        /// After this function if finished the OnLogin function is executed for all the plugins.
        /// </summary>
        void Login();

        /// <summary>
        /// Function called after the user has logged out of the system and confirmed it.
        /// After this function if finished the OnLogOut function is executed for all the plugins.
        /// </summary>
        void LogOut();

        /// <summary>
        /// Called when the framework is about to close down to let the plugins know.
        /// This function is called before the setting is saved, you can cancel the shut down of
        /// the framework by returning false
        /// </summary>
        /// <param name="needTimeToComplete">
        /// Return true if the plugin has background tasks that needs to complete before the system
        /// can shut down. If this is the case the framework will continue to call this function
        /// now and then until all the plugins has returned false.
        /// </param>
        void StopAllTasks(ref bool needTimeToComplete);

        /// <summary>
        /// Called every now and then when the framework is waiting for all the plugins to stop there
        /// task. The plugin is now supposed to explain what it has to finish. The user will get this information
        /// on the screen.
        /// </summary>
        /// <param name="needMoreTimeToComplete">
        /// Return true if the plugin has background tasks that needs to complete before the system.
        /// Return false if all background task has been either stopped or completed.
        ///  can shut down. If this is the case the framework will continue to call this function
        /// now and then until all the plugins has returned false.
        /// </param>
        void CheckTasksStopped(ref bool needMoreTimeToComplete);

        /// <summary>
        /// Called when the user is waiting for the plugins to complete there background tasks before
        /// the framework exists. If the plugin has a background task that is not finished then it is supposed to explain
        /// what it is waiting for. This function can be called many times during the shut down. The return list
        /// is supposed to be cleared each time before telling the user what is being waited for.
        /// Before returning from this function the plugin can choose to finish its background tasks within
        /// ten seconds.
        /// </summary>
        /// <param name="descriptions"></param>
        void GetWaitingTaskDescriptions(List<string> descriptions);
    }
}
