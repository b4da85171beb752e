/*
 * Code-behind whose constructor only builds this view's XAML-defined layout.
 */
namespace OBDFusion.Views;

public sealed partial class NameDetailsImageView : ContentView
{
    /// <inheritdoc />
    public NameDetailsImageView()
    {
        InitializeComponent();
    }
}
