namespace SelvoNor.ViewPlugins.MyTimePlan
{
    public static class MyTimePlanConstants
    {
        /// <summary>
        /// The object name the settings page notifies data changes with.
        /// </summary>
        public const string CacheTag = "MyTimePlanSettings";
    }
}
