using SelvoNor.DataLayer.DataProviders;
using SelvoNor.Utilities;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;

namespace SelvoNor.ViewPlugins.MyTimePlan
{
    public class PluginProviders
    {
        public PluginProviders()
        {
        }

        /// <summary>
        /// Maps each interface to its implementation and entity type in the shared factory. The
        /// getters below look up by the same interface and entity pair, so both must change
        /// together. Called from PluginEntry.Init.
        /// </summary>
        public static void RegisterDataProviders()
        {
            Singleton<DataProviderFactory>.Instance.Register<IMyTimePlanSettingData, MyTimePlanSettingData, MyTimePlanSetting>();
            Singleton<DataProviderFactory>.Instance.Register<IMyTimePlanTransactionData, MyTimePlanTransactionData, MyTimePlanTransaction>();
        }

        /// <summary>
        ///     Gets an instance which implements the <see cref="IMyTimePlanSettingData">IMyTimePlanSettingData</see> interface.
        /// </summary>
        /// <remarks>Use this property to obtain an instance of an object which implements the
        /// <see cref="IMyTimePlanSettingData">IMyTimePlanSettingData</see> interface.</remarks>
        public static IMyTimePlanSettingData MyTimePlanSettingData
        {
            // Resolved through the factory rather than constructed here, so the registration above
            // decides the concrete type.
            get { return Singleton<DataProviderFactory>.Instance.Get<IMyTimePlanSettingData, MyTimePlanSetting>(); }
        }

        /// <summary>
        ///     Gets an instance which implements the <see cref="IMyTimePlanTransactionData">IMyTimePlanTransactionData</see> interface.
        /// </summary>
        /// <remarks>Use this property to obtain an instance of an object which implements the
        /// <see cref="IMyTimePlanTransactionData">IMyTimePlanTransactionData</see> interface.</remarks>
        public static IMyTimePlanTransactionData MyTimePlanTransactionData
        {
            get { return Singleton<DataProviderFactory>.Instance.Get<IMyTimePlanTransactionData, MyTimePlanTransaction>(); }
        }
    }
}
