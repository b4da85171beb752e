/*
 * Hosts the Bluetooth pairing step of the setup assistant by passing its view model and the app
 * error service to the sequencer base page before loading the XAML.
 */
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Setup;

namespace OBDFusion.Pages.Setup;

public sealed partial class SetupAssistantBluetoothPairingPage : NextSequencerContentPage
{
	public SetupAssistantBluetoothPairingPage(SetupAssistantBluetoothPairingViewModel viewModel)
		: base(viewModel, App.ErrorService!, false) => InitializeComponent();

	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( SetupAssistantBluetoothPairingPage ) );
	}

	#endregion
}
