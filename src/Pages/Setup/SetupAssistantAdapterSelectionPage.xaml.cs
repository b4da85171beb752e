/*
 * Hosts the adapter-selection step of the setup assistant: the constructor casts its view model to
 * NextSequencerViewModel for the sequencer base page, then loads the XAML layout.
 */
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels;
using OCTech.Mvvm.ViewModels.Setup;

namespace OBDFusion.Pages.Setup;

/// <summary>
/// Setup Assistant Adapter Selection Page.
/// </summary>
public sealed partial class SetupAssistantAdapterSelectionPage : NextSequencerContentPage
{
	/// <summary>
	/// The cast throws InvalidCastException if the given implementation does not derive from
	/// NextSequencerViewModel.
	/// </summary>
	public SetupAssistantAdapterSelectionPage(IOnboardingAdaptersViewModel viewModel)
		: base((NextSequencerViewModel)viewModel, App.ErrorService!, false) => InitializeComponent();

	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( SetupAssistantAdapterSelectionPage ) );
	}

	#endregion
}
