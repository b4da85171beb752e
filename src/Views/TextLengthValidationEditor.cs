/*
 * An editor that rejects edits outside a length range by restoring the previous text.
 */
namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class TextLengthValidationEditor : Editor
{
    public int MinimumLength { set => SetValue(MinimumLengthProperty, value); }
    
    public int MaximumLength { set => SetValue(MaximumLengthProperty, value); }

    /// <inheritdoc />
    public TextLengthValidationEditor()
    {
        TextChanged += (_, args) => OnTextChanged(args.OldTextValue, args.NewTextValue);
    }
    
    /// <inheritdoc />
    protected override sealed void OnTextChanged(string? oldValue, string? newValue)
    {
        if (newValue is not null)
        {
            var minimumLength = (int)GetValue(MinimumLengthProperty);
            var maximumLength = (int)GetValue(MaximumLengthProperty);
            // The lower bound is the smaller of MinimumLength and the previous length, so text
            // already below the minimum can still grow. For example, with minimum 3, maximum 10
            // and old text "a", a new length of 2 passes, while 11 characters revert.
            if (newValue.Length >= Math.Min(minimumLength, oldValue?.Length ?? 0) && newValue.Length <= maximumLength)
            {
                return;
            }

            if (oldValue is not null)
            {
                SetValue(TextProperty, oldValue);
                return;
            }
        }

        ResetValue();
        CursorPosition = Text.Length;
    }
}
