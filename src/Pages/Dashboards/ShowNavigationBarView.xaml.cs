/*
 * View whose constructor only builds its XAML-declared content.
 */
namespace OBDFusion.Pages.Dashboards;

public sealed partial class ShowNavigationBarView : ContentView
{
    public ShowNavigationBarView()
    {
        
        InitializeComponent();
    }
   
}
