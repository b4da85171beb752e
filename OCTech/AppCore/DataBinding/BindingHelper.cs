using System.Collections;

namespace OCTech.AppCore.DataBinding;

/// <summary>Reads public properties of a page's view model for the page's views.</summary>
public static class BindingHelper
{
    public static IEnumerable? CreateBindingManagerForPublicProperty<TPage, TProperty>(TPage page, Func<TPage, object?> selector) => selector(page) as IEnumerable;
}

/// <summary>Localizes the texts of views.</summary>
public static class LocalizationExtensions
{
    public static void SetLocalizedStringValue(this BindableObject bindable, object source, string resourceName, string? propertyName = null)
    {
    }
}
