/*
 * XAML-compiled content page whose constructor only loads its markup through InitializeComponent.
 */
namespace OBDFusion.Platforms.Android;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class BluetoothPairingSelectorPage : ContentPage
{
    public BluetoothPairingSelectorPage()
    {
        InitializeComponent();
    }
}
