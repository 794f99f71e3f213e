namespace SelvoNor.Utilities.Validation
{
    // MyTimePlanExportView.cs imports this namespace but uses no type from it; this type only
    // makes the namespace exist.
    internal static class ValidationNamespace
    {
    }
}
