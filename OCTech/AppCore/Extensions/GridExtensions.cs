namespace OCTech.AppCore.Extensions;

/// <summary>
/// Places views in a grid.
/// </summary>
public static class GridExtensions
{
    /// <summary>Adds a view to the grid, or moves it, to a cell.</summary>
    public static void AddChildWithUniformRow(this Grid grid, IView view, int row, int column)
    {
        if (!grid.Contains(view))
        {
            grid.Add(view);
        }

        grid.SetRow(view, row);
        grid.SetColumn(view, column);
    }

    /// <summary>Removes all the column definitions.</summary>
    public static void ResetColumnDefinitions(this Grid grid) => grid.ColumnDefinitions.Clear();

    /// <summary>Adds a column of a width.</summary>
    public static void AddColumnDefinition(this Grid grid, GridLength width) => grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
}
