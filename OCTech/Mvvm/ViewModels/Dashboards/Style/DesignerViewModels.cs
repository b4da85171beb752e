/*
 * Gauge style designers edit one DashboardGaugeStyle that is built before the constructor body
 * runs. The sample preview gauges are created with that same style object. Each concrete designer
 * only fixes the gauge type, and the map designer adds a frame view model over the same style.
 * Loading a template copies into the style in place, and Apply raises Closed and then
 * NewStyleApplied. LoadTemplateViewModel closes as soon as a template row is picked.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Dashboards;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Dashboards.Gauges;
using OCTech.Maui.ViewModels.Dashboards;
using OCTech.OBD2.Units;

namespace OCTech.Mvvm.ViewModels.Dashboards.Style;

public enum GaugeWarningStatus { Normal, Caution, Warning, Critical }

public sealed record GaugeContentViewModel(GaugeViewModel Gauge)
{
    public DashboardGaugeStyle DashboardGaugeStyle => Gauge.DashboardGaugeStyle;

    public string Text => Gauge.Text;
}

public sealed record PreviewDashboardCard(GaugeViewModel ViewModel);

public abstract partial class GaugeDesignerViewModel : ObservableObject, ICanSimulationNextSequencerViewModel, IClosable<ClosedEventArgs>
{
    readonly IServiceProvider services;
    Action? createSecondPreviewWidget;
    double previewValue = 50;

    [ObservableProperty]
    bool canShowValueFrameView = true;

    [ObservableProperty]
    bool canShowWarningView;

    [ObservableProperty]
    bool canShowRangeView;

    [ObservableProperty]
    bool canShowAxisView;

    protected GaugeDesignerViewModel(GaugeType gaugeType, IServiceProvider services)
    {
        this.services = services;
        // Builds a preview gauge of this type that uses the designer's style and shows the given
        // value as a percentage.
        GaugeViewModel Sample(string label, double value)
        {
            var sample = GaugeViewModel.Create(new GaugeConfiguration { GaugeType = gaugeType, Label = label, Style = DashboardGaugeStyle });
            sample.SetValue(value, Unit.Percent);
            return sample;
        }

        // The main preview starts at 50 percent; the three extra previews are fixed at 10, 80 and
        // 95 percent.
        PreviewDashboardCard = new(Sample("Preview", previewValue));
        SecondPreviewContentViewModels = [new(Sample("At 10%", 10)), new(Sample("At 80%", 80)), new(Sample("At 95%", 95))];
    }

    public event EventHandler? NewStyleApplied;

    public event EventHandler<ClosedEventArgs>? Closed;

    public DashboardGaugeStyle DashboardGaugeStyle { get; } = new();

    public PreviewDashboardCard PreviewDashboardCard { get; }

    public List<GaugeContentViewModel> SecondPreviewContentViewModels { get; }

    public Action? CreateSecondPreviewWidget
    {
        get => createSecondPreviewWidget;
        // Assigning an action runs it at once; assigning null does nothing.
        set => (createSecondPreviewWidget = value)?.Invoke();
    }

    public GraphicsView? PreviewGauge
    {
        // Write-only: assigning a view gives it a drawable for the main preview, and the view must
        // not be null.
        set => value!.Drawable = new GaugeDrawable(PreviewDashboardCard.ViewModel);
    }

    public double PreviewValue
    {
        get => previewValue;
        // Stores the value and pushes it to the main preview as a percentage.
        set => PreviewDashboardCard.ViewModel.SetValue(previewValue = value, Unit.Percent);
    }

    [RelayCommand]
    void Apply()
    {
        // Closed is raised with true before NewStyleApplied.
        Closed?.Invoke(this, new(true));
        NewStyleApplied?.Invoke(this, EventArgs.Empty);
    }

    [RelayCommand]
    async Task LoadTemplate()
    {
        // If no template is chosen the style is left as it was. Otherwise the chosen style is
        // copied in place and bindings are told DashboardGaugeStyle changed.
        if (await services.GetRequiredService<INavigationService>().Dashboard.ShowLoadTemplate(DashboardGaugeStyle.Templates()) is { } row)
        {
            DashboardGaugeStyle.CopyFrom(row.Style);
            OnPropertyChanged(nameof(DashboardGaugeStyle));
        }
    }

    public void OnSetup()
    {
    }

    public void OnTearDown()
    {
    }

    public void OnFocused()
    {
    }

    public void OnLostFocus()
    {
    }
}

public abstract class RadialGaugeDesignerViewModelBase(GaugeType gaugeType, IServiceProvider services) : GaugeDesignerViewModel(gaugeType, services);

public sealed class RadialGaugeDesignerViewModel(IServiceProvider services) : RadialGaugeDesignerViewModelBase(GaugeType.Radial, services);

public sealed class PushButtonGaugeDesignerViewModel(IServiceProvider services) : GaugeDesignerViewModel(GaugeType.PushButton, services);

public sealed class DigitalGaugeDesignerViewModel(IServiceProvider services) : GaugeDesignerViewModel(GaugeType.Digital, services);

public sealed class GraphGaugeDesignerViewModel(IServiceProvider services) : GaugeDesignerViewModel(GaugeType.Graph, services);

public sealed class CompassGaugeDesignerViewModel(IServiceProvider services) : GaugeDesignerViewModel(GaugeType.Compass, services);

public sealed class ArcGaugeDesignerViewModel(IServiceProvider services) : GaugeDesignerViewModel(GaugeType.Arc, services);

public sealed class ClockGaugeDesignerViewModel(IServiceProvider services) : GaugeDesignerViewModel(GaugeType.Clock, services);

public sealed class MapGaugeDesignerViewModel : GaugeDesignerViewModel
{
    public MapGaugeDesignerViewModel(IServiceProvider services)
        : base(GaugeType.Map, services) => FrameViewModel = new(DashboardGaugeStyle);

    public MapGaugeFrameViewModel FrameViewModel { get; }
}

public sealed class MapGaugeFrameViewModel(DashboardGaugeStyle style) : ObservableObject
{
    public bool HasWebbedPath
    {
        get => style.HasWebbedPath;
        // This SetProperty overload writes through the callback and raises a change only when the
        // value differs.
        set => SetProperty(style.HasWebbedPath, value, style, (s, v) => s.HasWebbedPath = v);
    }
}

public sealed class LoadTemplateViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    DashboardGaugeStyleRow? selected;

    public event EventHandler<ClosedEventArgs>? Closed;

    public ObservableCollection<DashboardGaugeStyleRowGroup> Templates { get; set; } = new();

    public DashboardGaugeStyleRow? SelectedDashboardGaugeStyleRow
    {
        get => selected;
        set
        {
            // Any non-null row closes the dialog at once; setting null only clears the selection.
            selected = value;
            if (value is not null)
            {
                Closed?.Invoke(this, new(true));
            }
        }
    }
}
