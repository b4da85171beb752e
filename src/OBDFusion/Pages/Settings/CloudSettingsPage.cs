/*
 * Builds the cloud sync settings screen as a centred vertical stack. It holds a read-only entry
 * built from the sync service's IsLinked value, the enable and auto-sync toggles, and a
 * data-disclaimer label.
 */
using Microsoft.Maui.Layouts;
using OBDFusion.Resources.Resx;
using OCTech.AppCore.Services;
using OCTech.Utilities.Sync;

namespace OBDFusion.Pages.Settings;

public sealed partial class CloudSettingsPage : PreferenceContentPage
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void RecreateAndSetContent()
    {
        // Each call puts new instances in these fields, and the same objects are added to the
        // stack below, so the fields always refer to the toggles currently on screen.
        cloudEnabled = new BoolPreference();
        autoSyncEnabled = new BoolPreference();
        
        Content = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center,
            Children =
        {
            new BoolPreference(cloudSyncService.IsLinked)
            {
                Label = Strings.CloudSettings_Linked_Label,
                HelpText = Strings.CloudSettings_Linked_HelpText,
                IsReadOnly = true,
            },
            cloudEnabled,
            autoSyncEnabled,
            new ViewPreference<FontAutoScaleLabel>()
            {
                View =
                {
                    Text = Strings.CloudSyncDataDisclaimerText,
                    VerticalTextAlignment = TextAlignment.Center,
                }
            }
        }
        };
    }
}
