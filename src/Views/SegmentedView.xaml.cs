/*
 * Builds one grouped radio button per ISegmentedViewItem and keeps the items' IsSelected flags
 * matched to the checked button. Setting ItemsSource rebuilds the buttons with the first item
 * selected. Checking a button updates every item's flag and raises SelectedSegmentChanged with
 * that item's position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Layouts;
using OCTech.AppCore.Extensions;

namespace OBDFusion.Views;

public sealed partial class SegmentedView : ContentView
{
    public SegmentedView()
    {
        InitializeComponent();
    }

    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<ISegmentedViewItem>), typeof(SegmentedView), propertyChanged: OnItemsSourceChanged);

    public IEnumerable<ISegmentedViewItem> ItemsSource { set => SetValue(ItemsSourceProperty, value); }

    private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var segmentedView = (SegmentedView)bindable;
        // Old buttons are dropped before the rebuild; a null source leaves the layout empty.
        segmentedView.SegmentedLayout.Clear();
        var value = (IEnumerable<ISegmentedViewItem>?)newValue ?? [];
        if (value.Any())
        {
            // Any earlier selection is discarded, so exactly one item, the first, starts checked.
            value.ForEach(c => c.IsSelected = false);
            value.First().IsSelected = true;
        }

        value.ForEach(c =>
        {
            var radioButton = new RadioButton
            {
                GroupName = "SegmentedViewRadioButtonGroup",
                IsChecked = c.IsSelected,
                Value = c,
                Content = c.Name,
            };
            // All the buttons share one group name, so checking one unchecks the others.
            radioButton.CheckedChanged += segmentedView.RadioButton_CheckedChanged;
            segmentedView.SegmentedLayout.Add(radioButton);
        });
    }

    private void RadioButton_CheckedChanged(object? sender, CheckedChangedEventArgs args)
    {
        var itemsSource = (IEnumerable<ISegmentedViewItem>?)GetValue(ItemsSourceProperty);
        var newValue = (sender as RadioButton)?.Value as ISegmentedViewItem;
        // Unchecking also raises CheckedChanged, but only the newly checked button is handled, so
        // HasSegmentChanged is always true.
        if (newValue is null || !args.Value)
        {
            return;
        }

        itemsSource!.ForEach(c => c.IsSelected = c == newValue);
        // The index is the item's position in ItemsSource, so checking the third item reports 2.
        SelectedSegmentChanged?.Invoke(this, new(args.Value) { SelectedIndex = itemsSource!.ToList().IndexOf(newValue) });
    }

    public event EventHandler<SelectedSegmentChangedEventArgs> SelectedSegmentChanged = null!;
}

/// <inheritdoc />
public sealed partial class SelectedSegmentChangedEventArgs : EventArgs
{
    public bool HasSegmentChanged { get; }

    public int SelectedIndex { get; init; }

    internal SelectedSegmentChangedEventArgs(bool hasSegmentChanged)
    {
        HasSegmentChanged = hasSegmentChanged;
    }
}
