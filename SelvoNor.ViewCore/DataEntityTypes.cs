namespace SelvoNor.ViewCore
{
    /// <summary>
    /// Names of the data types and permissions that views check with the connection.
    /// </summary>
    public static class DataEntityTypes
    {
        public const string MyTimePlan_Settings_Permission = "MyTimePlan_Settings_Permission";
    }
}
