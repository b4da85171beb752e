using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>
/// A view model that tells its bindings when a property changes.
/// </summary>
public abstract class ObservableViewModel : ObservableObject
{
    /// <summary>Tells that a property changed.</summary>
    protected void NotifyPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

    /// <summary>Sets a field and tells that its property changed, when the value differs.</summary>
    protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null) =>
        SetProperty(ref field, value, propertyName);
}
