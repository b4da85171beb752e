/*
 * Describes one segment of a segmented view: a name fixed at initialization, a selected flag that
 * raises change notification through SetField, a view factory, and a cached View that ResetView
 * clears back to null.
 */
using OBDFusion.Views;
using OCTech.Mvvm.Core.ViewModels;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class SegmentViewItem : ObservableViewModel, ISegmentedViewItem
{
    private readonly string localizedName;
    private bool isSelected;

    public string Name { get => localizedName; init => localizedName = value; }
    internal Func<View> CreateView { get; init; }
    public bool IsSelected
    {
        get => isSelected;
        set => SetField(ref isSelected, value);
    }

    internal View? View { get; set; }

    internal void ResetView()
    {
        View = null;
    }
}
