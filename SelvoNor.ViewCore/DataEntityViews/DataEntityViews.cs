// Views of single data records (DataEntity) belong in this namespace; ISearchPanelFactory imports it.
namespace SelvoNor.ViewCore.DataEntityViews
{
}
