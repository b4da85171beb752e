using System.Collections.ObjectModel;
using System.ComponentModel;

namespace OCTech.AppCore.DataBinding;

/// <summary>
/// Follows a public property of a page's binding context.
/// </summary>
public static class BindingHelper
{
    /// <summary>
    /// Returns a collection that holds the value <paramref name="selector"/> reads from the page, and reads it again whenever the page's binding context reports that the property changed.
    /// </summary>
    public static ObservableCollection<TProperty> CreateBindingManagerForPublicProperty<TPage, TProperty>(TPage page, Func<TPage, TProperty> selector)
        where TPage : BindableObject
    {
        var values = new ObservableCollection<TProperty> { selector(page) };
        if (page.BindingContext is INotifyPropertyChanged source)
        {
            source.PropertyChanged += (_, _) => values[0] = selector(page);
        }

        return values;
    }
}
