/*
 * SfListView subclass whose bindable properties map onto the list's own settings. Vertical spacing
 * becomes top and bottom ItemSpacing, and reordering switches drag, drop and swiping together.
 * Dynamic height sizes the view to its items. Header and Footer are set-only and append to the
 * Headers and Footers collections.
 */
namespace OBDFusion.Views;

using Microsoft.Maui.Controls;
using Syncfusion.Maui.ListView;

public class VerticalCollectionView : SfListView
{
    public static readonly BindableProperty VerticalItemSpacingProperty = BindableProperty.Create(
        nameof(VerticalItemSpacing),
        typeof(double),
        typeof(VerticalCollectionView),
        0.0,
        propertyChanged: OnVerticalItemSpacingChanged);

    public static readonly BindableProperty CanReorderItemsProperty = BindableProperty.Create(
        nameof(CanReorderItems),
        typeof(bool),
        typeof(VerticalCollectionView),
        false,
        propertyChanged: OnCanReorderItemsChanged);

    public static readonly BindableProperty UseDynamicHeightProperty = BindableProperty.Create(
        nameof(UseDynamicHeight),
        typeof(bool),
        typeof(VerticalCollectionView),
        false,
        propertyChanged: OnUseDynamicHeightChanged);

    public VerticalCollectionView()
    {
        SetBinding(SelectionModeProperty, static (VerticalCollectionView c) => c.SelectionMode);
        // When the command runs on a selection change, it sets SelectionMode to SingleToggle.
        SelectionChangingCommand = new Command(() =>
        {
            SelectionMode = SelectionMode.SingleToggle;
        });
    }

    public double VerticalItemSpacing
    {
        get => (double)GetValue(VerticalItemSpacingProperty);
        set => SetValue(VerticalItemSpacingProperty, value);
    }

    private static void OnVerticalItemSpacingChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var collectionView = (VerticalCollectionView)bindable;

        if (newValue is double newValueDouble)
        {
            // Left and right stay 0. For example, a value of 8 gives a top and bottom margin of 8
            // on each item.
            collectionView.ItemSpacing = new Microsoft.Maui.Thickness()
            {
                Top = newValueDouble,
                Bottom = newValueDouble
            };
        }
    }

    public bool CanReorderItems
    {
        get => (bool)GetValue(CanReorderItemsProperty);
        set => SetValue(CanReorderItemsProperty, value);
    }

    private static void OnCanReorderItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var collectionView = (VerticalCollectionView)bindable;

        if (newValue is bool newValueBool)
        {
            // All three flags follow the one value, so setting CanReorderItems to false also turns
            // off swiping.
            collectionView.AllowDrop = newValueBool;
            collectionView.AllowDrag = newValueBool;
            collectionView.AllowSwiping = newValueBool;
        }
    }


    public bool UseDynamicHeight
    {
        get => (bool)GetValue(UseDynamicHeightProperty);
        set => SetValue(UseDynamicHeightProperty, value);
    }

    private static void OnUseDynamicHeightChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (VerticalCollectionView)bindable;

        // Height is computed once, when the property becomes true. For example, ItemSize 50 with 4
        // items gives a HeightRequest of 200. Later item changes, or switching back to false,
        // leave HeightRequest unchanged.
        if (newValue is bool newValueBool && newValueBool)
        {
            view.HeightRequest = view.ItemSize * view.ItemsCount;
        }
    }


    public object Header
    {
        // Each assignment appends, so setting Header twice yields two headers; there is no getter.
        set => Headers.Add(value);
    }

    public object Footer
    {
        set => Footers.Add(value);
    }
}
