/*
 * Two row tag kinds, ID as 0 and DataEntity as 1.
 */
namespace SelvoNor.ViewCore
{
    public enum ListRowTag
    {
        ID = 0,
        DataEntity = 1
    }
}
