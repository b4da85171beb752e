using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Setup;

public sealed class SetupAssistantBluetoothPairingPage : NextSequencerContentPage
{
	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( SetupAssistantBluetoothPairingPage ) );
	}

	#endregion
}
