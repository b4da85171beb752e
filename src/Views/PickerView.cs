/*
 * A button that offers its items as an action sheet and shows the chosen item's text. Setting
 * ItemsSource selects its first item, SelectedIndex maps an index onto ItemsSource, and every
 * SelectedItem change rewrites the button text. The properties are write-only, so reads go through
 * GetValue.
 */
using System.Collections;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class PickerView : Button
{
    public PickerView()
    {
        Clicked += OnClicked;
    }

    /// <inheritdoc />
    private async void OnClicked(object? sender, EventArgs args)
    {
        var itemsSource = (IList?)GetValue(ItemsSourceProperty);
        // With no items or no page to host the sheet, there is nothing to show.
        if (itemsSource is null || itemsSource.Count == 0 || Window?.Page is null)
        {
            return;
        }

        // Null items become empty labels, so label positions still line up with ItemsSource
        // positions.
        var buttons = itemsSource.Cast<object>().Select(c => c?.ToString() ?? string.Empty).ToArray();
        var choice = await Window.Page.DisplayActionSheet((string)GetValue(TitleProperty), "Cancel", null, buttons);
        // A dismissed sheet yields null or the cancel label and leaves the selection unchanged.
        if (string.IsNullOrEmpty(choice) || choice == "Cancel")
        {
            return;
        }

        // The item is found by label position. With duplicate labels, such as two items both
        // showing "A", IndexOf returns the first match, so the first of them is selected.
        SelectedItem = itemsSource[Array.IndexOf(buttons, choice)];
    }

    public IList ItemsSource { set => SetValue(ItemsSourceProperty, value); }

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var pickerView = (PickerView)bindable;
        // Null clears the text, a non-empty list selects its first item, and an empty list leaves
        // both selection and text as they were.
        switch (newValue)
        {
            case null:
                pickerView.SetButtonText(string.Empty);
                break;

            case IList { Count: > 0 } items:
                pickerView.SelectedItem = items[0];
                break;
        }
    }

    public int SelectedIndex { set => SetValue(SelectedIndexProperty, value); }

    private static void OnSelectedIndexChanged(object bindable, object oldValue, object newValue)
    {
        var pickerView = (PickerView)bindable;
        var itemsSource = (IList?)pickerView.GetValue(ItemsSourceProperty);
        // Indexes outside 0..Count-1, such as -1, are ignored.
        if (itemsSource == null || (int)newValue < 0 || (int)newValue >= itemsSource.Count)
        {
            return;
        }
        pickerView.SelectedItem = itemsSource[(int)newValue];
    }

    public object SelectedItem { set => SetValue(SelectedItemProperty, value); }

    private static void OnSelectedItemChanged(object bindable, object oldValue, object newValue)
    {
        ((PickerView)bindable).SetButtonText(newValue);
    }

    public string Title {set => SetValue(TitleProperty, value); }

    /// <summary>
    /// Throws on a null list and does nothing for an out-of-range index.
    /// </summary>
    private void SetButtonText(IList items, int index)
    {
        ArgumentNullException.ThrowIfNull(items);

        if (index < 0 || index >= items.Count)
        {
            return;
        }

        SetButtonText(items[index]);
    }

    private void SetButtonText(object item)
    {
        Text = item?.ToString();
    }
}
