using WelmeBex.AppCore.DataBinding;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Services.SharePoint;
using WelmeBex.Dashboards;
using WelmeBex.Dashboards.Providers;
using WelmeBex.Dashboards.Services;
using WelmeBex.Maui.Services.SharePoint.Sample;
using WelmeBex.Mvvm.ViewModels.Dashboards.Management;
using WelmeBex.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace OBDFusion.Pages.Dashboards.Management;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class DashboardManagementPage : OrientationLifecycleContentPage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="DashboardManagementPage" /> class.
    /// </summary>
    public DashboardManagementPage(DashboardManagementViewModel viewModel,
        IDashboardPageService dashboardPageService,
        ISupportConnectionService supportConnectionService,
        IErrorService errorService)
        : base(errorService)
    {
        InitializeComponent();
        BindingContext = viewModel;
        ViewModel = viewModel;
        DashboardPageService = dashboardPageService;
        SupportConnectionService = supportConnectionService;

        SetCollectionView(_Header);
        RowTemplate = new DataTemplate(() =>
        {
            var template = new DashboardManagementRowView();
            template.SetLocalizedStringValue(this, "OBDFusion");
            return template;
        });

        LeftToRight.ItemTemplate = RowTemplate;
    }
    /// <inheritdoc />
    protected sealed override void OnAppearing()
    {
        base.OnAppearing();

        BindingHelper
            .CreateBindingManagerForPublicProperty<DashboardManagementPage, List<DashboardManagementRow>?>(this,
                page => ((DashboardManagementViewModel)page.BindingContext).LeftToRight);
        ViewModel.ScrollRowIntoView += ViewModel_ScrollRowIntoView;
        ViewModel.IsSelected = IsVisible;
    }

    /// <inheritdoc />
    protected sealed override void OnDisappearing()
    {
        try
        {
            ViewModel.IsSelected = false;
            ViewModel.ScrollRowIntoView -= ViewModel_ScrollRowIntoView;
            base.OnDisappearing();
        }
        catch (Exception exception)
        {
            _ = ErrorService.ShowError(exception);
        }
    }

    private void ViewModel_ScrollRowIntoView(object? sender, ScrollRowIntoViewEventArgs e)
    {
    }
}
