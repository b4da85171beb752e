// Stand-in for the Syncfusion .NET MAUI Toolkit and controls: slider, cartesian chart summarised as text, tab view, popup, data grid, themes and core enums.
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.Toolkit.Sliders
{
    public sealed class SliderValueChangedEventArgs(double oldValue, double newValue) : EventArgs
    {
        public double OldValue { get; } = oldValue;
        public double NewValue { get; } = newValue;
    }

    /// <summary>
    /// The slider is a plain MAUI Slider that re-raises its value and drag events under the
    /// Syncfusion names; it draws none of Syncfusion's own track, thumb or tooltip visuals.
    /// </summary>
    public class SfSlider : Slider
    {
        public SfSlider()
        {
            base.ValueChanged += (_, e) => ValueChanged?.Invoke(this, new SliderValueChangedEventArgs(e.OldValue, e.NewValue));
            DragStarted += (_, e) => ValueChangeStart?.Invoke(this, e);
            DragCompleted += (_, e) => ValueChangeEnd?.Invoke(this, e);
        }

        public new event EventHandler<SliderValueChangedEventArgs>? ValueChanged;
        public event EventHandler? ValueChangeStart;
        public event EventHandler? ValueChangeEnd;
    }
}

namespace Syncfusion.Maui.Toolkit.Charts
{
    public abstract class ChartAxis : Element;

    public abstract class RangeAxisBase : ChartAxis;

    public class NumericalAxis : RangeAxisBase
    {
        /// <summary>
        /// The summary and rendering never read these bounds, so setting them changes nothing
        /// shown, unlike the real axis, which clips the plotted range.
        /// </summary>
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
    }

    public sealed class TooltipInfo
    {
        public string? Text { get; set; }
        public object? Item { get; set; }
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(ChartSeries));

        public object? ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string? Label { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool EnableTooltip { get; set; }
        public IList<Brush>? PaletteBrushes { get; set; }
        public DataTemplate? TooltipTemplate { get; set; }

        internal virtual string Describe() => Label ?? GetType().Name;
    }

    public abstract class CartesianSeries : ChartSeries
    {
        public string? XBindingPath { get; set; }
    }

    public abstract class XYDataSeries : CartesianSeries
    {
        public string? YBindingPath { get; set; }

        internal override string Describe()
        {
            var points = (ItemsSource as IEnumerable)?.Cast<object>().Select(i => (X: PathValue.Get(i, XBindingPath ?? ""), Y: PathValue.Get(i, YBindingPath ?? ""))).ToList() ?? [];
            var ys = points.Select(p => p.Y is IConvertible c && c.GetTypeCode() is >= TypeCode.SByte and <= TypeCode.Decimal ? c.ToDouble(CultureInfo.InvariantCulture) : double.NaN)
                .Where(y => !double.IsNaN(y)).ToList();
            return ys.Count == 0 ? $"{base.Describe()}: no data" : FormattableString.Invariant(
                $"{base.Describe()}: {points.Count} points, x {points[0].X} to {points[^1].X}, y {ys.Min():0.##} to {ys.Max():0.##}, last {ys[^1]:0.##}");
        }
    }

    public class FastLineSeries : XYDataSeries;

    [ContentProperty(nameof(Series))]
    public class SfCartesianChart : View
    {
        public SfCartesianChart()
        {
            Series.CollectionChanged += Adopt;
            XAxes.CollectionChanged += Adopt;
            YAxes.CollectionChanged += Adopt;
        }

        public object? Title { get; set; }
        public ObservableCollection<CartesianSeries> Series { get; } = new();
        public ObservableCollection<ChartAxis> XAxes { get; } = new();
        public ObservableCollection<RangeAxisBase> YAxes { get; } = new();

        public string Summary => string.Join(Environment.NewLine, Series.Where(s => s.IsVisible).Select(s => s.Describe()).Prepend(Title?.ToString()).OfType<string>());

        void Adopt(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) => e.NewItems?.OfType<Element>().ToList().ForEach(AddLogicalChild);

        /// <summary>
        /// The chart draws nothing; it shows one Label holding the title and one line per visible
        /// series, unlike Syncfusion, which plots the series.
        /// </summary>
        protected internal override IEnumerable<Element> VisibleChildren => [new Label { Text = Summary }];

        public override string ToString() => Summary;
    }
}

namespace Syncfusion.Maui.Toolkit.TabView
{
    public class SfTabItem : ContentView
    {
        public string? Header { get; set; }
        internal Button HeaderButton { get; } = new();
    }
}

namespace Syncfusion.Maui.Toolkit.Popup
{
    using CommunityToolkit.Maui.Views;

    public class SfPopup : View
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopup), false, BindingMode.TwoWay,
            propertyChanged: (b, _, n) => ((SfPopup)b).OnIsOpenChanged((bool)n));

        PopupPage? host;

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty)!; set => SetValue(IsOpenProperty, value); }
        public string? HeaderTitle { get; set; }
        public string? Message { get; set; }
        public DataTemplate? ContentTemplate { get; set; }
        public bool StaysOpen { get; set; }

        public void Show() => IsOpen = true;

        public void Dismiss() => IsOpen = false;

        void OnIsOpenChanged(bool open)
        {
            if (open)
            {
                host = new PopupPage(ContentTemplate?.CreateContent() as View ?? new Label { Text = Message }, () =>
                {
                    IsOpen = StaysOpen;
                    return true;
                }) { Title = HeaderTitle ?? nameof(SfPopup), BindingContext = BindingContext };
                // The popup opens as a modal page pushed without animation, not as the real
                // control's overlay drawn above the current page.
                Navigation.PushModalAsync(host, false);
            }
            else
            {
                host?.Window?.PopModal(host);
                host = null;
            }
        }
    }
}

namespace Syncfusion.Maui.DataGrid
{
    public enum ColumnWidthMode { None, Auto, Fill, FitByCell, FitByHeader, LastColumnFill }

    public abstract class DataGridColumn : BindableObject
    {
        public string? MappingName { get; set; }
        public string? HeaderText { get; set; }

        internal virtual View CreateCell()
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, MappingName ?? Binding.SelfPath);
            return label;
        }
    }

    public class DataGridTextColumn : DataGridColumn;

    public class DataGridTemplateColumn : DataGridColumn
    {
        public DataTemplate? CellTemplate { get; set; }

        internal override View CreateCell() => CellTemplate?.CreateContent() as View ?? base.CreateCell();
    }

    /// <summary>
    /// The row data and row index passed in are kept nowhere, so handlers cannot read them, unlike
    /// the real arguments, which expose the swiped row.
    /// </summary>
    public sealed class DataGridSwipeStartingEventArgs(object? rowData, int rowIndex) : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public sealed class DataGridSwipeEndedEventArgs(object? rowData, int rowIndex) : EventArgs
    {
    }

    [ContentProperty(nameof(Columns))]
    public class SfDataGrid : ItemsView
    {
        readonly Label header = new();

        public SfDataGrid() => Columns.CollectionChanged += (_, _) =>
        {
            foreach (var (row, view) in RealizedItems.Where(r => r.Item != null))
                Fill((Layout)view);
            Realize();
        };

        public static readonly BindableProperty SelectedRowProperty = BindableProperty.Create(nameof(SelectedRow), typeof(object), typeof(SfDataGrid), null, BindingMode.TwoWay);

        public object? SelectedRow { get => GetValue(SelectedRowProperty); set => SetValue(SelectedRowProperty, value); }

        public override void SendItemTapped(object? item) => SelectedRow = item;

        /// <summary>
        /// Swiping events are never raised, and swipe and width settings are only stored; the real
        /// grid raises these events when swiping is allowed and sizes columns by the width mode.
        /// </summary>
        public event EventHandler<DataGridSwipeStartingEventArgs>? SwipingStarted;
        public event EventHandler<DataGridSwipeEndedEventArgs>? SwipingEnded;

        public ObservableCollection<DataGridColumn> Columns { get; } = new();
        public ColumnWidthMode ColumnsWidthMode { get; set; }
        public double SwipeOffset { get; set; }
        public bool AllowSwiping { get; set; }

        public void RebindVisibleRows()
        {
            foreach (var (row, view) in RealizedItems)
            {
                view.BindingContext = null;
                view.BindingContext = row;
            }
        }

        public void RemoveHandler(BindableProperty property) => RemoveBinding(property);

        Layout Fill(Layout row)
        {
            row.Clear();
            Columns.Select(c => c.CreateCell()).ToList().ForEach(row.Add);
            return row;
        }

        protected override IEnumerable<(object? Item, DataTemplate? Template)> ItemsToShow() => base.ItemsToShow().Where(r => r.Item != null).Prepend((null, null));

        protected override Element CreateItemView(object? item, DataTemplate? template)
        {
            header.Text = string.Join(" | ", Columns.Select(c => c.HeaderText ?? c.MappingName));
            return item == null ? header : Fill(new HorizontalStackLayout { BindingContext = item });
        }
    }
}

namespace Syncfusion.Maui.Themes
{
    /// <summary>
    /// This dictionary is empty and supplies no theme resources, unlike the real one, which loads
    /// Syncfusion's light or dark theme.
    /// </summary>
    public class SyncfusionThemeResourceDictionary : ResourceDictionary
    {
    }
}

namespace Syncfusion.Maui.Core
{
    public enum SfViewMode { Default, Inline }
}

namespace Syncfusion.Maui.Core.Internals
{
    public enum PointerActions { Pressed, Moved, Released, Cancelled, Exited, Entered }
}
