using OCTech.Mvvm.ViewModels.Performance;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Performance;

public partial class DeltaSpeedView : ContentView
{
}
