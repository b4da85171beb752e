using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Setup;

/// <summary>
/// Setup Assistant Adapter Selection Page.
/// </summary>
public sealed class SetupAssistantAdapterSelectionPage : NextSequencerContentPage
{
	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( SetupAssistantAdapterSelectionPage ) );
	}

	#endregion
}
