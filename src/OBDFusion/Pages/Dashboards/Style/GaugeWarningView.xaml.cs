/*
 * Warning settings panel; once the XAML is built, it fills three pickers with the
 * GaugeWarningStatus names.
 */
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dashboards.Style;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GaugeWarningView : ContentView
{
	readonly Dictionary<Picker, int> alertsPickerIndices;


	public GaugeWarningView()
	{
		
		InitializeComponent();
		// The pickers exist only after InitializeComponent, and each one gets every enum name.
		alertsPickerIndices = new Dictionary<Picker, int>() { { basePicker, 0 }, { middlePicker, 1 }, { topPicker, 2 } };
		foreach (string s in Enum.GetNames(typeof(GaugeWarningStatus)))
			foreach (Picker p in alertsPickerIndices.Keys)
				p.Items.Add(s);
	}
}
