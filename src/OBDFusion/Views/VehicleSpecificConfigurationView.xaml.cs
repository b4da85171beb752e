/*
 * Code-behind that only loads the view's XAML layout.
 */
namespace OBDFusion.Views;

public sealed partial class VehicleSpecificConfigurationView : HorizontalStackLayout
{
	public VehicleSpecificConfigurationView()
	{
		InitializeComponent();
	}
}
