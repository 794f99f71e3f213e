/*
 * Declares one operation, ClearItemHandlers, for objects that hold ribbon item handlers.
 */
namespace SelvoNor.ViewCore.Interfaces
{
    public interface IRibbonItemHandlers
    {
        void ClearItemHandlers();
    }
}
