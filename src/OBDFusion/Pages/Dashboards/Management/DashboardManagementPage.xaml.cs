/*
 * Shows the dashboard management list. The constructor builds the XAML tree, makes the view model
 * the binding context and keeps the dashboard page and support connection services. It also lets
 * the base class find the header's list view and assigns a row template to the left list.
 * OnAppearing and OnDisappearing pair up to attach and detach the scroll-row handler and to set
 * the view model's selected flag. The one-argument constructor passes null for both services.
 */
using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Services;
using OCTech.AppCore.Services.SharePoint;
using OCTech.Dashboards;
using OCTech.Dashboards.Providers;
using OCTech.Dashboards.Services;
using OCTech.Maui.Services.SharePoint.Sample;
using OCTech.Mvvm.ViewModels.Dashboards.Management;
using OCTech.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace OBDFusion.Pages.Dashboards.Management;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class DashboardManagementPage : OrientationLifecycleContentPage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="DashboardManagementPage" /> class.
    /// </summary>
    public DashboardManagementPage(DashboardManagementViewModel viewModel)
        : this(viewModel, null!, null!, App.ErrorService!)
    {
    }

    /// <summary>
    /// Null when the page is built through the one-argument constructor.
    /// </summary>
    IDashboardPageService DashboardPageService { get; }

    ISupportConnectionService SupportConnectionService { get; }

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

        // ViewModel must be assigned before this call, and a view model that already owns a
        // collection view makes it throw.
        SetCollectionView(_Header);
        // Each row is a DashboardManagementRowView localized against this page; only LeftToRight
        // receives this template.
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

        // A binding manager for the view model's LeftToRight rows is registered on every
        // appearance, with the lambda casting BindingContext to DashboardManagementViewModel.
        BindingHelper
            .CreateBindingManagerForPublicProperty<DashboardManagementPage, List<DashboardManagementRow>?>(this,
                page => ((DashboardManagementViewModel)page.BindingContext).LeftToRight);
        // Paired with the removal in OnDisappearing, so the view model holds the handler only
        // while the page is shown.
        ViewModel.ScrollRowIntoView += ViewModel_ScrollRowIntoView;
        // Copies the page's current visibility into the view model's selection flag.
        ViewModel.IsSelected = IsVisible;
    }

    /// <inheritdoc />
    protected sealed override void OnDisappearing()
    {
        // Any exception here, including one from the base method, is shown through the error
        // service instead of propagating.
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

/// <summary>A row of a dashboard list.</summary>
public class DashboardRowView : ContentView
{
    /// <summary>Initializes a new instance of the <see cref="DashboardRowView"/> class.</summary>
    public DashboardRowView()
    {
        // Each row shows only the Text of the item bound to it.
        var text = new Label();
        text.SetBinding(Label.TextProperty, nameof(DashboardManagementRow.Text));
        Content = text;
    }
}

/// <summary>A row of the displays of a vehicle.</summary>
public sealed class DashboardManagementRowView : DashboardRowView
{
}
