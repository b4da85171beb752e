/*
 * The submit handler pops this page off the navigation stack.
 */
namespace OBDFusion.Pages.Logs;

public sealed partial class EditGraphPage
{
    async void OnSubmitClicked(object sender, EventArgs e) => await Navigation.PopAsync();
}
