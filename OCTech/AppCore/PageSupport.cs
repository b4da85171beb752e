using Syncfusion.Maui.ListView;

namespace OCTech.AppCore
{
    /// <summary>An error of the app, with the resource key of its message.</summary>
    public sealed class SystemException(string source, string resourceKey) : Exception($"{source}: {resourceKey}");
}

namespace OCTech.AppCore.Services
{
    /// <summary>The resource keys of exception messages.</summary>
    public static class ExceptionResourceKeys
    {
        public const string ViewModelHasNotBeenSetErrorMessage = "The view model has not been set.";
        public const string CollectionViewHasAlreadyBeenSetErrorMessage = "The collection view has already been set.";
    }

    /// <summary>A control that works with the list view it sits in.</summary>
    public interface ListViewAwareControl
    {
        void SetListView(SfListView? listView);
    }

    /// <summary>Helpers for platform views.</summary>
    public static class PlatformViewExtensions
    {
        /// <summary>Finds the platform view's ancestor of a type; there are no platform views on this platform.</summary>
        public static T? FindAncestorOfType<T>(this object? platformView) where T : class => null;
    }
}

namespace OCTech.AppCore.Services.SharePoint
{
    /// <summary>The connection to customer support.</summary>
    public interface ISupportConnectionService
    {
    }
}

namespace OCTech.Dashboards.Services
{
    /// <summary>The pages of dashboards.</summary>
    public interface IDashboardPageService
    {
    }
}

namespace OCTech.Dashboards.Items
{
    /// <summary>A settings row's view, with the value's inline editor.</summary>
    public class ConfigurationListViewRowView : ContentView
    {
        public ConfigurationListViewRowView GetModelListView() => this;

        public Task CloseEditor()
        {
            Unfocus();
            return Task.CompletedTask;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is Mvvm.ViewModels.ListViewRowViewModel row)
            {
                row.RowControl = this;
            }
        }
    }
}
