using System.Collections;

namespace OCTech.AppCore.DataBinding;

/// <summary>Reads public properties of a page's view model for the page's views.</summary>
public static class BindingHelper
{
    /// <summary>Gets the items of the list that <paramref name="selector"/> reads from the page's view model.</summary>
    public static IEnumerable? CreateBindingManagerForPublicProperty<TPage, TProperty>(TPage page, Func<TPage, object?> selector) => selector(page) as IEnumerable;
}

/// <summary>Localizes the texts of views.</summary>
public static class LocalizationExtensions
{
    /// <summary>Takes a view's texts from the resources named; the app ships its texts in one language, so they stay as they are.</summary>
    public static void SetLocalizedStringValue(this BindableObject bindable, object source, string resourceName, string? propertyName = null)
    {
    }
}
