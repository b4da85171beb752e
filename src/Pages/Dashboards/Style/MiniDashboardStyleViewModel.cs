using OBDFusion.Views;
using OCTech.Mvvm.Core.ViewModels;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class SegmentViewItem : ObservableViewModel, ISegmentedViewItem
{
    private readonly string localizedName;
    private bool isSelected;

    public string Name { init => localizedName = value; }
    internal Func<View> CreateView { get; init; }
    public bool IsSelected
    {
        set => SetField(ref isSelected, value);
    }

    internal void ResetView()
    {
        View = null;
    }
}
