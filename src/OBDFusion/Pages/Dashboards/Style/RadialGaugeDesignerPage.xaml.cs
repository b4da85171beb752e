/*
 * Designer page for radial gauges. The constructor builds the XAML tree, places the needle and
 * frame editor views into their hosts and binds the first preview to the preview card's view
 * model. It also gives the view model a callback that sets up the second preview panel. When the
 * view model invokes that callback, the panel gets an item template wrapping an
 * AdvancedClockView4, and its items come from a binding manager over
 * SecondPreviewContentViewModels. AdvancedClockView4 replaces its drawable whenever its binding
 * context changes.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Items.Style;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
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
    public RadialGaugeDesignerPage(RadialGaugeDesignerViewModelBase viewModel)
        : this(viewModel, new RadialGaugeNeedleView(), new RadialGaugeFrameView(), App.ErrorService!)
    {
    }

    /// <summary>
    /// The one-argument constructor supplies new needle and frame views and the application error
    /// service.
    /// </summary>
    public RadialGaugeDesignerPage(RadialGaugeDesignerViewModelBase viewModel, RadialGaugeNeedleView needleView,
        RadialGaugeFrameView frameView, IErrorService errorService)
        : base(viewModel, errorService)
    {
        InitializeComponent();
        NeedleView.Content = needleView;
        FrameView.Content = frameView;

        // The first preview reads the preview card's view model rather than the page's binding
        // context.
        _ExamplePreview.BindingContext = viewModel.PreviewDashboardCard.ViewModel;
        // Only assigned here; the second panel stays unconfigured until the view model invokes
        // this delegate.
        ViewModel.CreateSecondPreviewWidget = () =>
        {
            var template = new DataTemplate(() =>
            {
                // The clock widget is localized against this page using its BindingContext member
                // name, and its wrapper view is localized as well.
                var clockWidget = new AdvancedClockView4();
                clockWidget.SetLocalizedStringValue(this, "OBDFusion", nameof(BindingContext));
                var view = new ContentView { Content = clockWidget };
                view.SetLocalizedStringValue(this, "OBDFusion");
                return view;
            });
            _ExamplePreviewPanel2.ItemTemplate = template;
            // ReSharper disable once ConditionalAccessQualifierIsNonNullableAccordingToAPIContract
            _ExamplePreviewPanel2.BindingContext = _ExamplePreviewPanel2;

            // When the first preview has no binding context the panel gets no items; otherwise its
            // source is a binding manager that casts the page's binding context to read
            // SecondPreviewContentViewModels.
            _ExamplePreviewPanel2.ItemsSource = _ExamplePreview?.BindingContext is null
                ? null
                : BindingHelper
                    .CreateBindingManagerForPublicProperty<RadialGaugeDesignerPage, GaugeContentViewModel>(
                        this,
                        x => ((RadialGaugeDesignerViewModelBase)x.BindingContext).SecondPreviewContentViewModels!);
        };
    }
}

/// <summary>A sample of the gauge being designed.</summary>
public sealed class AdvancedClockView4 : GraphicsView
{
    /// <inheritdoc />
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // A GaugeContentViewModel is drawn through its Gauge and a GaugeViewModel is drawn
        // directly; any other context, including null, clears the drawable.
        Drawable = BindingContext switch
        {
            GaugeContentViewModel content => new OCTech.Dashboards.Gauges.GaugeDrawable(content.Gauge),
            OCTech.Maui.ViewModels.Dashboards.GaugeViewModel gauge => new OCTech.Dashboards.Gauges.GaugeDrawable(gauge),
            _ => null,
        };
    }
}
