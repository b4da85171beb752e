/*
 * Builds the page for copying and linking dashboards. The binding context is set before the XAML
 * tree is built, the view model is stored, and the base class then finds the list view inside the
 * header. Both side lists share one row template that creates a localized DashboardRowView per
 * item, and the right-hand list binds to the page itself.
 */
using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Extensions;
using OCTech.AppCore.Services;
using OCTech.Dashboards;
using OCTech.Dashboards.Providers;
using OCTech.Dashboards.Services;
using OCTech.Mvvm.ViewModels.Dashboards.Management;
using OCTech.Mvvm.ViewModels.Fuse;
using OCTech.Utilities;
using System.Diagnostics.CodeAnalysis;


namespace OBDFusion.Pages.Dashboards.Management;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class CopyAndLinkDashboardsPage : OrientationLifecycleContentPage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CopyAndLinkDashboardsPage" /> class.
    /// </summary>
    public CopyAndLinkDashboardsPage(CopyAndLinkDashboardsViewModel viewModel)
        : this(viewModel, App.ErrorService!)
    {
    }

    public CopyAndLinkDashboardsPage(CopyAndLinkDashboardsViewModel viewModel,
        IErrorService errorService)
        : base(errorService)
    {
        // Set before InitializeComponent so bindings declared in XAML resolve against the view
        // model while the tree is built.
        BindingContext = viewModel;
        InitializeComponent();
        ViewModel = viewModel;
        // SetCollectionView needs ViewModel assigned first and throws if this view model already
        // has a collection view.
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
