/*
 * Content view whose whole layout is built from its XAML markup.
 */
namespace OBDFusion.Views;

public sealed partial class NameDetailsHorizontalView : Microsoft.Maui.Controls.ContentView
{
    public NameDetailsHorizontalView()
    {
        InitializeComponent();
    }
}
