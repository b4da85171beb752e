/*
 * CreateBindingManagerForPublicProperty applies the selector to the page and returns the result as
 * an IEnumerable, or null when it is not one.
 */
using System.Collections;

namespace OCTech.AppCore.DataBinding;

public static class BindingHelper
{
    public static IEnumerable? CreateBindingManagerForPublicProperty<TPage, TProperty>(TPage page, Func<TPage, object?> selector) => selector(page) as IEnumerable;
}

public static class LocalizationExtensions
{
    public static void SetLocalizedStringValue(this BindableObject bindable, object source, string resourceName, string? propertyName = null)
    {
    }
}
