namespace OBDFusion.Views;

public sealed partial class EmptyProgressView : Microsoft.Maui.Controls.ContentView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EmptyProgressView"/> class.
    /// </summary>
    public EmptyProgressView()
    {
        // Loads the XAML layout; named elements exist only after this runs.
        InitializeComponent();
    }
}
