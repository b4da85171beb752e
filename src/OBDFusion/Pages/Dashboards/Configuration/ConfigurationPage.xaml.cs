using WelmeBex.AppCore.Dispose;
using WelmeBex.AppCore.Services;
using WelmeBex.Dashboards.Items;
using WelmeBex.Dashboards.Items.Style;
using WelmeBex.Mvvm.ViewModels;
using WelmeBex.Mvvm.ViewModels.Dashboards.Configuration;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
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
        if (viewModel.Settings is INotifyModelChanged notifyModelChanged)
        {
            notifyModelChanged.NotifyModelChanged += Settings_NotifyModelChanged;
        }

        ViewModel = Dispose.Guard(viewModel)!;
        ErrorService = Dispose.Guard(errorService)!;

        return;

        static async void Settings_NotifyModelChanged(object? dashboardCardRow, EventArgs? e) =>
            await (((ListViewRowViewModel)dashboardCardRow!).GetRowControl() as
                ConfigurationListViewRowView)?.GetModelListView()!.CloseEditor();
    }

    /// <inheritdoc />
    protected sealed override void OnDisappearing()
    {
        _ = ErrorService.Invoke(async () =>
        {
            if (((ConfigurationViewModel)ViewModel).Settings is INotifyModelChanged notifyModelChanged)
            {
                try
                {
                    await notifyModelChanged.SaveChanges();
                }
                catch (Exception exception)
                {
                    _ = ErrorService.Invoke(ErrorService.ShowError, exception);
                }
            }

            if (AppDomain.CurrentDomain.GetData("PreviousPreviousView") is not null)
            {
                AppDomain.CurrentDomain.SetData("PreviousView", AppDomain.CurrentDomain.GetData("PreviousPreviousView"));
            }
            base.OnDisappearing();
        });
    }
}
