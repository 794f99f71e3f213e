namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// Arguments in which the dashboard providers register the dashboard items they implement.
    /// </summary>
    public class DashboardItemArguments : PriorityConstructionArgumentsBase<DashboardItemPluginResolver>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DashboardItemArguments()
            : base()
        {
        }
    }
}
