namespace SelvoNor.Utilities.Outlook
{
    // SelvoNor.Controls' Category.cs and Item.cs import this namespace but use no type from it; this type only
    // makes the namespace exist.
    internal static class OutlookNamespace
    {
    }
}
