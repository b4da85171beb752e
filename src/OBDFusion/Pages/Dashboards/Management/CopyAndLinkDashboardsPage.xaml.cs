using WelmeBex.AppCore.DataBinding;
using WelmeBex.AppCore.extensions;
using WelmeBex.AppCore.Services;
using WelmeBex.Dashboards;
using WelmeBex.Dashboards.Providers;
using WelmeBex.Dashboards.Services;
using WelmeBex.Mvvm.ViewModels.Dashboards.Management;
using WelmeBex.Mvvm.ViewModels.Fuse;
using WelmeBex.Utilities;
using System.Diagnostics.CodeAnalysis;


namespace OBDFusion.Pages.Dashboards.Management;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class CopyAndLinkDashboardsPage : OrientationLifecycleContentPage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CopyAndLinkDashboardsPage" /> class.
    /// </summary>
    public CopyAndLinkDashboardsPage(CopyAndLinkDashboardsViewModel viewModel,
        IErrorService errorService)
        : base(errorService)
    {
        InitializeComponent();
        ViewModel = viewModel;
        SetCollectionView(_Header);

        RowTemplate = new DataTemplate(() =>
        {
            var template = new DashboardRowView();
            template.SetLocalizedStringValue(this, "OBDFusion");
            return template;
        });

        RightToLeft.BindingContext = this;
        LeftToRight.ItemTemplate = RowTemplate;
        RightToLeft.ItemTemplate = RowTemplate;
    }
}
