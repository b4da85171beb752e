/*
 * Content view with no logic of its own; its layout comes from XAML.
 */
namespace OBDFusion.Views;

public sealed partial class DataLoggingPlaybackView : Microsoft.Maui.Controls.ContentView
{
    public DataLoggingPlaybackView()
    {
        InitializeComponent();
    }
}
