/*
 * Gathers small support types in several namespaces: an exception whose message joins a source and
 * a message key, message constants, a list-view-aware contract, and a row view that hands itself
 * to its row view model.
 */
using Syncfusion.Maui.ListView;

namespace OCTech.AppCore
{
    /// <summary>
    /// Inside OCTech.AppCore this name is found before System.SystemException. Its message reads
    /// "source: resourceKey", e.g. "Page: The view model has not been set.".
    /// </summary>
    public sealed class SystemException(string source, string resourceKey) : Exception($"{source}: {resourceKey}");
}

namespace OCTech.AppCore.Services
{
    public static class ExceptionResourceKeys
    {
        public const string ViewModelHasNotBeenSetErrorMessage = "The view model has not been set.";
        public const string CollectionViewHasAlreadyBeenSetErrorMessage = "The collection view has already been set.";
    }

    public interface ListViewAwareControl
    {
        void SetListView(SfListView? listView);
    }

    public static class PlatformViewExtensions
    {
        public static T? FindAncestorOfType<T>(this object? platformView) where T : class => null;
    }
}

namespace OCTech.AppCore.Services.SharePoint
{
    public interface ISupportConnectionService
    {
    }
}

namespace OCTech.Dashboards.Services
{
    public interface IDashboardPageService
    {
    }
}

namespace OCTech.Dashboards.Items
{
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
            // Runs after the base update so the new context is in place. A ListViewRowViewModel
            // gets this view as RowControl; other contexts are ignored.
            if (BindingContext is Mvvm.ViewModels.ListViewRowViewModel row)
            {
                row.RowControl = this;
            }
        }
    }
}
