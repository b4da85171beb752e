using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>
/// A view model that tells its children when to refresh.
/// </summary>
public interface IObservableViewModel : INotifyPropertyChanged
{
    /// <summary>Tells the children to refresh: raises a change of "Refresh".</summary>
    void Refresh();
}

/// <summary>
/// The base of the app's view models: property changes, and a refresh request its children follow.
/// </summary>
public abstract class ObservableViewModel : ObservableObject, IObservableViewModel
{
    /// <inheritdoc />
    public void Refresh() => OnPropertyChanged(nameof(Refresh));

    /// <summary>Stores a value and raises the change of <paramref name="propertyName"/> when it differs.</summary>
    protected void OnPropertyChanged<T>(string propertyName, ref T field, T value)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;

        field = value;
        OnPropertyChanged(propertyName);
    }
}
