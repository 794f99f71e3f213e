/*
 * Declares storage for the MyTimePlan settings record on the generic provider base, where every
 * read, save and update takes a connection entry.
 */
using SelvoNor.DataLayer.DataProviders;
using SelvoNor.DataLayer.GenericConnector.Interfaces;
using SelvoNor.ViewPlugins.MyTimePlan.DataLayer.DataEntities;

namespace SelvoNor.ViewPlugins.MyTimePlan.DataLayer
{
    public interface IMyTimePlanSettingData : IDataProviderBase<MyTimePlanSetting>
    {
        MyTimePlanSetting Get(IConnectionManager entry);
        void Save(IConnectionManager entry, MyTimePlanSetting setting);
        void Update(IConnectionManager entry, MyTimePlanSetting setting);
    }
}
