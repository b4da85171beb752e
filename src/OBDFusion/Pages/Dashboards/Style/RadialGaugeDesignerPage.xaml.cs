using OBDFusion.Pages.Common;
using WelmeBex.AppCore.DataBinding;
using WelmeBex.AppCore.Services;
using WelmeBex.Dashboards.Items.Style;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using Syncfusion.Maui.Toolkit.Sliders;
using Syncfusion.Maui.Toolkit.TabView;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class RadialGaugeDesignerPage : GaugeDesignerPage
{
    /// <summary>
    ///     Initializes a new instance of the class with the specified view model,
    ///     needle view, frame view, and error service.
    /// </summary>
    /// <param name="viewModel">the default view model for the view</param>
    /// <param name="needleView">the default needle view</param>
    /// <param name="frameView">the default frame view</param>
    /// <param name="errorService">the error service</param>
    public RadialGaugeDesignerPage(RadialGaugeDesignerViewModelBase viewModel, RadialGaugeNeedleView needleView,
        RadialGaugeFrameView frameView, IErrorService errorService)
        : base(viewModel, errorService)
    {
        InitializeComponent();
        NeedleView.Content = needleView;
        FrameView.Content = frameView;

        _ExamplePreview.BindingContext = viewModel.PreviewDashboardCard.ViewModel;
        ViewModel.CreateSecondPreviewWidget = () =>
        {
            var template = new DataTemplate(() =>
            {
                var clockWidget = new AdvancedClockView4();
                clockWidget.SetLocalizedStringValue(this, "OBDFusion", nameof(BindingContext));
                var view = new ContentView { Content = clockWidget };
                view.SetLocalizedStringValue(this, "OBDFusion");
                return view;
            });
            _ExamplePreviewPanel2.ItemTemplate = template;
            // ReSharper disable once ConditionalAccessQualifierIsNonNullableAccordingToAPIContract
            _ExamplePreviewPanel2.BindingContext = _ExamplePreviewPanel2;

            _ExamplePreviewPanel2.ItemsSource = _ExamplePreview?.BindingContext is null
                ? null
                : BindingHelper
                    .CreateBindingManagerForPublicProperty<RadialGaugeDesignerPage, GaugeContentViewModel>(
                        this,
                        x => ((RadialGaugeDesignerViewModelBase)x.BindingContext).SecondPreviewContentViewModels!);
        };
    }
}
