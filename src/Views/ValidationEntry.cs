/*
 * Entry whose visibility is bound to HasErrors once an INotifyDataErrorInfo source is assigned. It
 * re-applies that binding whenever the source raises ErrorsChanged. Replacing the source unhooks
 * the old ErrorsChanged handler, and each binding-context change unhooks and re-hooks the current
 * source's handler.
 */
namespace OBDFusion.Views;

using Syncfusion.Maui.ListView;
using System.ComponentModel;

public sealed class ValidationEntry : Entry
{
    public static readonly BindableProperty PropertyNameProperty = BindableProperty.Create(
        nameof(PropertyName),
        typeof(string),
        typeof(ValidationEntry));

    public static readonly BindableProperty NotifyDataErrorInfoProperty = BindableProperty.Create(
        nameof(NotifyDataErrorInfo),
        typeof(INotifyDataErrorInfo),
        typeof(ValidationEntry),
        propertyChanged: NotifyDataErrorInfoPropertyChanged);

    public string? PropertyName
    {
        get => (string?)GetValue(PropertyNameProperty);
        set => SetValue(PropertyNameProperty, value);
    }

    public INotifyDataErrorInfo? NotifyDataErrorInfo
    {
        get => (INotifyDataErrorInfo?)GetValue(NotifyDataErrorInfoProperty);
        set => SetValue(NotifyDataErrorInfoProperty, value);
    }

    private static void NotifyDataErrorInfoPropertyChanged(
        BindableObject bindable,
        object oldValue,
        object newValue)
    {
        var validationControl = (ValidationEntry)bindable;

        // Only the old source is unhooked here. The new source gets its handler on the next
        // binding-context change, not on assignment.
        if (oldValue is INotifyDataErrorInfo oldErrorInfo)
        {
            oldErrorInfo.ErrorsChanged -= validationControl.DataErrorInfoOnErrorsChanged;
        }

        if (newValue is INotifyDataErrorInfo)
        {
            validationControl.SetBinding(IsVisibleProperty, static (ErrorDataContext c) => c.HasErrors);
        }
    }

    protected sealed override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        if (NotifyDataErrorInfo is not null)
        {
            // Removing the handler before adding it keeps a single subscription, even across
            // repeated binding-context changes.
            NotifyDataErrorInfo.ErrorsChanged -= DataErrorInfoOnErrorsChanged;
        }

        if (NotifyDataErrorInfo is not null)
        {
            NotifyDataErrorInfo.ErrorsChanged +=
                DataErrorInfoOnErrorsChanged;
        }
    }

    /// <summary>
    /// The binding path is resolved against the current BindingContext, not against the sender of
    /// the event.
    /// </summary>
    private void DataErrorInfoOnErrorsChanged(
        object? sender,
        DataErrorsChangedEventArgs e)
    {
        SetBinding(IsVisibleProperty, static (ErrorDataContext c) => c.HasErrors);
    }
}
