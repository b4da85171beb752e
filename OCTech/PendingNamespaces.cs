namespace OCTech.Mvvm.Converters { internal static class PendingNamespace { } }
namespace OCTech.Mvvm.Interfaces { internal static class PendingNamespace { } }
namespace OCTech.AppCore.Resources { internal static class PendingNamespace { } }
namespace OCTech.Utilities { internal static class PendingNamespace { } }
namespace OCTech.Dashboards.Items.Style { internal static class PendingNamespace { } }
namespace OCTech.Dashboards.Providers { internal static class PendingNamespace { } }
namespace OCTech.Maui.Services.SharePoint.Sample { internal static class PendingNamespace { } }
namespace OCTech.Mvvm.ViewModels.Fuse { internal static class PendingNamespace { } }
