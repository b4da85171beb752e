/*
 * Segmented-view item whose Name is read from a callback on each access. Name change notification
 * is raised again whenever the wrapped view model reports LocalizedName changing. IsSelected
 * raises notification through SetField.
 */
using OCTech.Mvvm.Core.ViewModels;
using OBDFusion.Views;
using System.ComponentModel;
namespace OBDFusion.Pages.Performance;

public sealed class PerformanceViewItem : ObservableViewModel, ISegmentedViewItem
{
    private readonly Func<string> getName;
    private bool isSelected;

    public PerformanceViewItem(INotifyPropertyChanged viewModel, Func<string> getName)
    {
        this.getName = getName;
        // The subscription lets the view model keep this item alive for as long as the view model
        // lives.
        viewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "LocalizedName") {
            NotifyPropertyChanged(nameof(Name));
        }
    }

    public string Name => getName();
    internal Func<Microsoft.Maui.Controls.View> CreateView { get; init; }
    public bool IsSelected
    {
        get => isSelected;
        set => SetField(ref isSelected, value);
    }
}
