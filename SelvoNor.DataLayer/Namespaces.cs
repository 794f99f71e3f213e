// Namespaces that the view framework imports but takes no type from. A namespace exists only while a
// type is in it, so each holds one empty internal class.

namespace SelvoNor.DataLayer.BusinessObjects.Constants
{
    /// <summary>Imported by SelvoNor.ViewCore.PluginController; no type of it is used yet.</summary>
    internal static class NamespaceDoc
    {
    }
}

namespace SelvoNor.DataLayer.BusinessObjects.Dashboard
{
    /// <summary>Imported by SelvoNor.ViewCore.PluginController; no type of it is used yet.</summary>
    internal static class NamespaceDoc
    {
    }
}

namespace SelvoNor.DataLayer.BusinessObjects.StoreItems
{
    /// <summary>Imported by SelvoNor.ViewCore.Interfaces.ISearchPanelFactory; no type of it is used yet.</summary>
    internal static class NamespaceDoc
    {
    }
}

namespace SelvoNor.DataLayer.GenericConnector.ProgressInformation
{
    /// <summary>Imported by the tab view interfaces of SelvoNor.ViewCore; no type of it is used yet.</summary>
    internal static class NamespaceDoc
    {
    }
}

namespace SelvoNor.Services.Interfaces
{
    /// <summary>Imported by SelvoNor.ViewCore.PluginController; no type of it is used yet.</summary>
    internal static class NamespaceDoc
    {
    }
}
