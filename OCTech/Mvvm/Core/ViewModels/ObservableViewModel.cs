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
/// The base of the app's view models.
/// </summary>
public abstract class ObservableViewModel : ObservableObject, IObservableViewModel
{
    /// <summary>Tells the children to refresh.</summary>
    public void Refresh() => OnPropertyChanged(nameof(Refresh));

    /// <summary>Stores a value and raises the change of <paramref name="propertyName"/> when it differs.</summary>
    protected void OnPropertyChanged<T>(string propertyName, ref T field, T value)
    {
        if (!EqualityComparer<T>.Default.Equals(field, value))
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
