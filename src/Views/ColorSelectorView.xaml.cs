namespace OBDFusion.Views;

public sealed partial class ColorSelectorView : Microsoft.Maui.Controls.ContentView
{
    public ColorSelectorView()
    {
        InitializeComponent();
    }
}
