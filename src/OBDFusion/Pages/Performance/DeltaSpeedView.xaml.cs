using WelmeBex.Mvvm.ViewModels.Performance;

namespace OBDFusion.Pages.Performance;

public sealed partial class DeltaSpeedView : ContentView
{
	public DeltaSpeedView()
	{
		InitializeComponent();
    }

}
