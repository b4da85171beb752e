/*
 * Code-behind whose constructor only builds this view's XAML-defined layout.
 */
namespace OBDFusion.Views;

public sealed partial class NameDetailsImageLargeImageWithTextView : ContentView
{
    /// <inheritdoc />
    public NameDetailsImageLargeImageWithTextView()
    {
        InitializeComponent();
    }
}
