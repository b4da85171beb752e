// Ignore Spelling: dali, Syncfusion
using OBDFusion.Pages.Common;
using OBDFusion.Views;
using OCTech.AppCore.Dispose;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dashboards.Management;
using OCTech.Mvvm.ViewModels.Main;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Toolkit.Sliders;
using System.Diagnostics.CodeAnalysis;
using SystemException = OCTech.AppCore.SystemException;

namespace OBDFusion.Pages.Dashboards.Management;

public class OrientationLifecycleContentPage : LifecycleContentPage
{
    private Element? _Header;

    protected OrientationLifecycleContentPage(IErrorService errorService)
        : base(null!) => ErrorService = errorService;

    public DashboardListViewModel? ViewModel { get; protected set; }

    protected IErrorService ErrorService { get; }

    protected DataTemplate? RowTemplate { get; set; }

    [MemberNotNull(nameof(ViewModel.CollectionView))]
    protected void SetCollectionView(Element header)
    {
        if (ViewModel is null)
        {
            throw new SystemException(typeof(ContentPage).FullName!,
                ExceptionResourceKeys.ViewModelHasNotBeenSetErrorMessage);
        }

        if (ViewModel.CollectionView is not null)
        {
            throw new SystemException(typeof(ContentPage).FullName!, ExceptionResourceKeys.CollectionViewHasAlreadyBeenSetErrorMessage);
        }

        (BindingContext as MainPageViewModel)?.NavigationBarItems.Clear();
        ViewModel.CollectionView = Dispose.Guard(header.GetVisualTreeDescendants().OfType<SfListView>().First())!;

        _Header = header;
        SizeChanged += OnSizeChanged;
        // ReSharper disable once VariableHidesOuterVariable
        header.ChildAdded += CollectionViewOnChildAdded;
    }

    private void OnSizeChanged(object? sender, EventArgs e) => SetOrientationVisualState(_Header!);

    private void CollectionViewOnChildAdded(object? sender, ElementEventArgs e)
    {
        switch (e.Element)
        {
            case IView when e.Element is not ContainerView:
            case null:
            {
                return;
            }
            case ContainerView:
            {
                var listViewAwareControl = e.Element!.GetVisualTreeDescendants()
                    .OfType<ListViewAwareControl>().FirstOrDefault();
                if (listViewAwareControl is not null)
                {
                    var sliderView = (listViewAwareControl as SfSlider)?.Handler?.PlatformView;
                    if (sliderView is not null)
                    {
#if IOS || MACCATALYST
                        // ReSharper disable once VariableHidesOuterVariable
                        _Header!.ChildAdded -= CollectionViewOnChildAdded;
                        _Header!.ChildAdded += CollectionViewOnChildAdded;
#else
                            _ = sliderView.FindAncestorOfType<SfScrollView>();
#endif
                    }

                    listViewAwareControl.SetListView(ViewModel.CollectionView);
                    SetOrientationVisualState(_Header!);
                }

                break;
            }
            default:
            {
                SetOrientationVisualState(_Header!);
                break;
            }
        }
    }

    private void SetOrientationVisualState(Element header)
    {
        switch (DeviceDisplay.MainDisplayInfo.Orientation)
        {
            case DisplayOrientation.Portrait:
            {
                VisualStateManager.GoToState((VisualElement)header,
                    VisualStateManager.CommonStates.Normal);
                break;
            }
            default:
            {
                VisualStateManager.GoToState((VisualElement)header,
                    VisualStateManager.CommonStates.Selected);
                break;
            }
        }
    }
}
