/*
 * Fills a grid with one view per launcher page item, built by a view factory and placed cell by
 * cell in row-major order. Setting ItemsSource clears the children and adds each item in sequence.
 * Each placement reads the current child count, so items must be added one at a time in order.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using OCTech.AppCore.Factories;
using OCTech.AppCore.Primitives;
using OCTech.Theming;

namespace OBDFusion.Layouts;

public sealed class LauncherGrid : TransposableGrid
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
        nameof(ItemsSource), typeof(IEnumerable<LauncherPageItem>), typeof(LauncherGrid), propertyChanged: OnItemsSourceChanged);

    public static readonly BindableProperty NavigateCommandProperty = BindableProperty.Create(
        nameof(NavigateCommand), typeof(ICommand), typeof(LauncherGrid));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddLauncherPage(LauncherPageItem launcherPageItem)
    {
        var view = ViewFactory.FromFactory(launcherPageItem);
        view.Margin = new Thickness(Theme.Style.LayoutMargins);
        AddChild(view);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void AddChild(IView view)
    {
        var itemCount = Children.Count;
        var columnCount = ColumnDefinitions.Count;
        var rowCount = RowDefinitions.Count;
        // Position comes from how many children exist: with 3 columns and 7 children the new view
        // goes to row 7/3 = 2, column 7 - 2*3 = 1. The grid needs at least one column definition,
        // or the division throws.
        var row = itemCount / columnCount;
        var column = row == rowCount - 1 ? itemCount % columnCount : itemCount - row * columnCount;
        
        Add(view, column, row);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var self = ((LauncherGrid)bindable);

        // A null source leaves the existing children in place.
        if (newValue != null)
        {
            self.Children.Clear();
            var items = (IEnumerable<LauncherPageItem>)newValue;

            foreach (var item in items)
            {
                self.AddLauncherPage(item);
            }
        }
    }

    #region properties
    public IEnumerable<LauncherPageItem> ItemsSource
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(ItemsSourceProperty, value);
        get => (IEnumerable<LauncherPageItem>)GetValue(ItemsSourceProperty);
    }

    public ICommand NavigateCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(NavigateCommandProperty, value);
        get => (ICommand)GetValue(NavigateCommandProperty);
    }
    #endregion
}
