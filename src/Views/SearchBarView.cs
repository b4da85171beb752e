/*
 * A search bar that runs SearchCommand on each non-empty text change instead of waiting for a
 * submit.
 */
using OCTech.AppCore.Extensions;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed class SearchBarView : SearchBar
{
    /// <inheritdoc />
    public SearchBarView()
    {
        TextChanged += (_, args) => OnTextChanged(args.OldTextValue, args.NewTextValue);
    }

    /// <inheritdoc />
    protected override sealed void OnTextChanged(string? oldValue, string? newValue)
    {
        // Null or cleared text is normalized to empty and refocused without searching.
        if (string.IsNullOrEmpty(newValue))
        {
            Text = string.Empty;
            Focus();
            return;
        }

        if (SearchCommand?.CanExecute(newValue) == true)
        {
            SearchCommand.Execute(newValue);
        }
    }
}
