/*
 * Extends Grid with a second set of column and row definitions and an IsTransposed flag, all as
 * bindable properties so they can be set from XAML or bindings. The class only stores these
 * values; nothing in it reads them or applies them to the grid's own definitions.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OBDFusion.Layouts;

public class TransposableGrid : Grid
{
    public static readonly BindableProperty TransposedColumnDefinitionsProperty = BindableProperty.Create(
        nameof(TransposedColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(TransposableGrid));

    public static readonly BindableProperty TransposedRowDefinitionsProperty = BindableProperty.Create(
        nameof(TransposedRowDefinitions), typeof(RowDefinitionCollection), typeof(TransposableGrid));

    public static readonly BindableProperty IsTransposedProperty = BindableProperty.Create(
        nameof(IsTransposed), typeof(bool), typeof(TransposableGrid), false);

    /// <summary>
    /// The type converter lets XAML give the definitions as a comma-separated string of sizes such
    /// as "*,2*", the same form Grid's own ColumnDefinitions accepts.
    /// </summary>
    [TypeConverter(typeof(ColumnDefinitionCollectionTypeConverter))]
    public ColumnDefinitionCollection TransposedColumnDefinitions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(TransposedColumnDefinitionsProperty, value);
        get => (ColumnDefinitionCollection)GetValue(TransposedColumnDefinitionsProperty);
    }
    [TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
    public RowDefinitionCollection TransposedRowDefinitions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(TransposedRowDefinitionsProperty, value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (RowDefinitionCollection)GetValue(TransposedRowDefinitionsProperty);
    }
    
    public bool IsTransposed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => SetValue(IsTransposedProperty, value);
        get => (bool)GetValue(IsTransposedProperty);
    }
}
