// Views of single data records (IxneNex) belong in this namespace; ISearchPanelFactory imports it.
namespace SelvoNor.ViewCore.IxneNexViews
{
}
