/*
 * Grid helpers for placing children and rebuilding column definitions.
 */
namespace OCTech.AppCore.Extensions;

public static class GridExtensions
{
    public static void AddChildWithUniformRow(this Grid grid, IView view, int row, int column)
    {
        // Adding only when absent lets a repeated call move an existing child to the new cell
        // instead of adding it twice.
        if (!grid.Contains(view))
        {
            grid.Add(view);
        }

        grid.SetRow(view, row);
        grid.SetColumn(view, column);
    }

    public static void ResetColumnDefinitions(this Grid grid) => grid.ColumnDefinitions.Clear();

    public static void AddColumnDefinition(this Grid grid, GridLength width) => grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
}
