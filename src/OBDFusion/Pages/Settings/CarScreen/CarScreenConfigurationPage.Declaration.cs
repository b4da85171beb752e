using OBDFusion.Pages.Common;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.CarScreen;

public partial class CarScreenConfigurationPage : ContentPage
{
}
