using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>A view model that tells when its properties change.</summary>
public class ObservableViewModel : ObservableObject
{
    /// <summary>Sets a field and tells that the property changed, when the value is new.</summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null) => SetProperty(ref field, value, propertyName);

    /// <summary>Tells that a property changed.</summary>
    protected void NotifyPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);
}
