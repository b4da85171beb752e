using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>
/// A view model whose children refresh when it raises a change of "Refresh".
/// </summary>
public interface IObservableViewModel : INotifyPropertyChanged
{
    void Refresh();
}

/// <summary>
/// A view model that tells its bindings when a property changes, and its children when to refresh.
/// </summary>
public abstract class ObservableViewModel : ObservableObject, IObservableViewModel
{
    /// <summary>Tells the children to refresh.</summary>
    public void Refresh() => OnPropertyChanged(nameof(Refresh));

    /// <summary>Tells that a property changed.</summary>
    protected void NotifyPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

    /// <summary>Sets a field and tells that its property changed, when the value differs.</summary>
    protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null) =>
        SetProperty(ref field, value, propertyName);

    /// <summary>Stores a value and raises the change of <paramref name="propertyName"/> when it differs.</summary>
    protected void OnPropertyChanged<T>(string propertyName, ref T field, T value) => SetProperty(ref field, value, propertyName);
}
