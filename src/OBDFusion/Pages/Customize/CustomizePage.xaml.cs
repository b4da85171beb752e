/*
 * Builds the customization page on a lifecycle base page. After the XAML tree is created, the view
 * model becomes the binding context of Content rather than of the page. Navigation bar items are
 * cleared when the page's own binding context is a main-page view model. The page's collection
 * view is then handed to the view model, and each view model may receive one only once.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Customize;
using OCTech.Mvvm.ViewModels.Main;
using Syncfusion.Maui.Toolkit.Sliders;
using System.Diagnostics.CodeAnalysis;
using SystemException = System.SystemException;

namespace OBDFusion.Pages.Customize;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class CustomizePage : LifecycleContentPage
{
    public CustomizePage(CustomizeViewModel viewModel, IErrorService errorService)
        : base(errorService)
    {
        InitializeComponent();
        ViewModel = viewModel;
        // Explicit cast: a null binding context skips the clear below, while a non-null context of
        // another type throws.
        var mainPageViewModel = (MainPageViewModel)BindingContext;
        mainPageViewModel?.NavigationBarItems.Clear();

        // A view model that already holds a collection view was attached to an earlier page, so
        // construction fails with that view's text as the message.
        if (viewModel.DefaultCollectionView is not null)
        {
            throw new SystemException(viewModel.DefaultCollectionView.ToString());
        }

        viewModel.DefaultCollectionView = _collectionView;

        _collectionView.ItemSizingStrategy =
            DeviceInfo.Platform == DevicePlatform.Android
                ? ItemSizingStrategy.MeasureAllItems
                : ItemSizingStrategy.MeasureFirstItem;
    }

    private CustomizeViewModel ViewModel
    {
        // Reads and writes Content's binding context, so Content must already exist, which is why
        // InitializeComponent runs before the setter is used.
        get => (CustomizeViewModel)Content.BindingContext;
        set => Content.BindingContext = value;
    }
}
