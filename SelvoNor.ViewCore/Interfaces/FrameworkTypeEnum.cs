/*
 * Lists three framework kinds with fixed values 0, 1 and 2.
 */
namespace SelvoNor.ViewCore.Interfaces
{
    public enum FrameworkTypeEnum
    {
        SiteManager = 0, 
        SiteManagerBasic = 1, 
        ViewManager = 2
    }
}
