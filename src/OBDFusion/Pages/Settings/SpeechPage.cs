using OBDFusion.Resources.Resx;
using WelmeBex.Maui.Controls;

namespace OBDFusion.Pages.Settings;

public sealed class SpeechPage : PreferenceContentPage
{
}
