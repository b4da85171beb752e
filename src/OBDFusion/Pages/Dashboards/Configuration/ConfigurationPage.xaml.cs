/*
 * Base page for gauge configuration editors. The constructor subscribes to model-change
 * notifications from the view model's settings and stores the guarded view model and error
 * service. It then builds a collection view whose rows bind an entry and an error label to each
 * item of Settings.Rows. When the page disappears, pending setting changes are saved through the
 * error service and the stored previous view is moved back one step. Derived pages run
 * InitializeComponent only after this constructor has set Content.
 */
using OCTech.AppCore.Dispose;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Items;
using OCTech.Dashboards.Items.Style;
using OCTech.Mvvm.ViewModels;
using OCTech.Mvvm.ViewModels.Dashboards.Configuration;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using Debug = System.Diagnostics.Debug;

namespace OBDFusion.Pages.Dashboards.Configuration;

public abstract partial class ConfigurationPage : ContentPage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ConfigurationPage" /> class.
    /// </summary>
    /// <param name="viewModel">the configuration view model</param>
    /// <param name="errorService">the error service</param>
    /// <exception cref="ArgumentNullException">
    ///     viewModel
    ///     or
    ///     errorService
    /// </exception>
    public ConfigurationPage(ConfigurationViewModel viewModel, IErrorService errorService)
    {
        BackgroundImageSource = null;
        // A null view model, or settings that do not implement INotifyModelChanged, leave the
        // handler unsubscribed.
        if (viewModel?.Settings is INotifyModelChanged notifyModelChanged)
        {
            notifyModelChanged.NotifyModelChanged += Settings_NotifyModelChanged;
        }

        ViewModel = Dispose.Guard(viewModel)!;
        ErrorService = Dispose.Guard(errorService)!;
        BindingContext = viewModel;
        // Each row template makes an entry whose placeholder shows the setting name and whose text
        // edits its value, with a label beneath it for the setting's error.
        var rows = new CollectionView
        {
            ItemTemplate = new DataTemplate(() =>
            {
                var entry = new Entry();
                entry.SetBinding(Entry.PlaceholderProperty, nameof(SettingRow.Name));
                entry.SetBinding(Entry.TextProperty, nameof(SettingRow.Value));
                var error = new Label();
                error.SetBinding(Label.TextProperty, nameof(SettingRow.Error));
                return new ConfigurationListViewRowView { Content = new VerticalStackLayout { entry, error } };
            }),
        };
        // Path binding resolved against the binding context set above, so it reads the Rows of the
        // view model's Settings.
        rows.SetBinding(ItemsView.ItemsSourceProperty, "Settings.Rows");
        Content = rows;

        return;

        // The sender must be a ListViewRowViewModel or the cast throws. If its row control is a
        // ConfigurationListViewRowView with a model list view, that editor is closed; otherwise a
        // completed task is awaited.
        static async void Settings_NotifyModelChanged(object? dashboardCardRow, EventArgs? e) =>
            await ((((ListViewRowViewModel)dashboardCardRow!).GetRowControl() as
                ConfigurationListViewRowView)?.GetModelListView()?.CloseEditor() ?? Task.CompletedTask);
    }

    protected ConfigurationViewModel ViewModel { get; }

    protected IErrorService ErrorService { get; }

    /// <inheritdoc />
    protected sealed override void OnDisappearing()
    {
        // The work runs inside ErrorService.Invoke and its task is discarded, so OnDisappearing
        // returns at once and the base method runs only after saving finishes.
        _ = ErrorService.Invoke(async () =>
        {
            if (ViewModel.Settings is INotifyModelChanged notifyModelChanged)
            {
                try
                {
                    await notifyModelChanged.SaveChanges();
                }
                catch (Exception exception)
                {
                    // A save failure is shown through the error service, and the previous-view
                    // update below still runs.
                    _ = ErrorService.Invoke(ErrorService.ShowError, exception);
                }
            }

            // Copies PreviousPreviousView into PreviousView in the app domain data only when it is
            // set; otherwise PreviousView keeps its value.
            if (AppDomain.CurrentDomain.GetData("PreviousPreviousView") is not null)
            {
                AppDomain.CurrentDomain.SetData("PreviousView", AppDomain.CurrentDomain.GetData("PreviousPreviousView"));
            }
            base.OnDisappearing();
        });
    }
}
