namespace OCTech.Mvvm.Converters { internal static class PendingNamespace { } }
namespace OCTech.Maui.ViewModels.Dashboards { internal static class PendingNamespace { } }
namespace OCTech.Mvvm.Interfaces { internal static class PendingNamespace { } }
namespace OCTech.AppCore.Resources { internal static class PendingNamespace { } }
namespace OCTech.Utilities { internal static class PendingNamespace { } }
namespace OCTech.Utilities.Services { internal static class PendingNamespace { } }
namespace OCTech.Resources.Delegates { internal static class PendingNamespace { } }
