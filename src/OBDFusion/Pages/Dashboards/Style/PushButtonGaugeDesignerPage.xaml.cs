using OBDFusion.Pages.Common;
using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dashboards.Style;


namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class PushButtonGaugeDesignerPage : GaugeDesignerPage
{
    /// <summary>
    ///     Initializes a new instance of the class with the specified view model,
    ///     needle view, frame view, and error service.
    /// </summary>
    /// <param name="viewModel">the default view model for the view</param>
    /// <param name="needleView">the default needle view</param>
    /// <param name="frameView">the default frame view</param>
    /// <param name="errorService">the error service</param>
    public PushButtonGaugeDesignerPage(PushButtonGaugeDesignerViewModel viewModel)
        : this(viewModel, new RadialGaugeNeedleView(), new RadialGaugeFrameView(), new SliderView(), App.ErrorService!)
    {
    }

    /// <summary>
    /// The one-argument overload builds new needle, frame and slider views for each page, because
    /// one view instance can have only one parent.
    /// </summary>
    public PushButtonGaugeDesignerPage(PushButtonGaugeDesignerViewModel viewModel,
        RadialGaugeNeedleView needleView,
        RadialGaugeFrameView frameView,
        SliderView sliderView,
        IErrorService errorService)
        : base(viewModel, errorService)
    {
        InitializeComponent();
        NeedleView.Content = needleView;
        FrameView.Content = frameView;
        ButtonSliderView.Content = sliderView;

        // The first preview binds to the preview card's own view model, not the page's.
        _ExamplePreview.BindingContext = viewModel.PreviewDashboardCard.ViewModel;
        // This runs only when the view model invokes it, and each run replaces the second
        // preview's template and items source.
        ViewModel.CreateSecondPreviewWidget = () =>
        {
            var template = new DataTemplate(() =>
            {
                var slider = new SliderView();
                var view = new ContentView { Content = slider };
                view.SetLocalizedStringValue(this, "OBDFusion");
                return view;
            });
            _ExamplePreviewPanel2.ItemTemplate = template;
            // The panel is its own BindingContext. ItemsSource stays null while the first preview
            // has no binding context.
            _ExamplePreviewPanel2.BindingContext = _ExamplePreviewPanel2;
            // ReSharper disable once ConditionalAccessQualifierIsNonNullableAccordingToAPIContract
            _ExamplePreviewPanel2.ItemsSource = _ExamplePreview?.BindingContext is null
                ? null
                : BindingHelper
                .CreateBindingManagerForPublicProperty<PushButtonGaugeDesignerPage, GaugeContentViewModel>(
                this,
                x =>
                    ((PushButtonGaugeDesignerViewModel)x.BindingContext).SecondPreviewContentViewModels);
        };
    }
}
