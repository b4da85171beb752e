/*
 * Image showing a drag-indicator icon. Its visibility is bound to its own BindingContext through
 * SelectedItemToBoolConverter, and its ListView bindable property simply holds an object.
 */
namespace OBDFusion.Views;

using Syncfusion.Maui.ListView;

public sealed class DragIndicator : Image
{
    public static readonly BindableProperty ListViewProperty = BindableProperty.Create(
        nameof(ListView),
        typeof(object),
        typeof(DragIndicator));

    public DragIndicator()
    {
        Source = "dragindicator.png";
        SetBinding(IsVisibleProperty, static (DragIndicator indicator) => indicator.BindingContext,
            converter: new SelectedItemToBoolConverter());
    }

    public object ListView
    {
        get => GetValue(ListViewProperty);
        set => SetValue(ListViewProperty, value);
    }
}
