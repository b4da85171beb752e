/*
 * Builds the speech settings screen after the available voices have been loaded. The screen has a
 * voice list and volume and pitch sliders, each bound to the speech preferences.
 */
using OBDFusion.Resources.Resx;
using OBDFusion.Services;
using OCTech.AppCore;
using OCTech.Maui.Controls;

namespace OBDFusion.Pages.Settings;

public sealed class SpeechPage : PreferenceContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SpeechPage"/> class: the voice, volume and pitch of the spoken alerts.
    /// </summary>
    public SpeechPage(OCTech.Utilities.Settings.Preferences preferences) => TaskUtils.AddItem(async () =>
    {
        var speech = preferences.Speech;
        // SetContent runs inside the queued work after this await, so the page has no content
        // until the locales have been fetched.
        var voices = await SpeechHelper.GetLocalesAsync();
        // The voice list pairs values and labels by position. The empty string maps to Default,
        // then each voice's Id maps to "name (language)", so two voices give three entries. Volume
        // ranges from 0 to 1 and pitch from 0 to 2.
        SetContent(new PreferencePage(Strings.Speech)
        {
            {
                Strings.Speech,
                new ListPreference<string>("Voice", [string.Empty, .. voices.Select(v => v.Id)], ["Default", .. voices.Select(v => $"{v.Name} ({v.Language})")],
                    () => speech.SelectedVoice, value => speech.SelectedVoice = value),
                new SliderPreference("Volume", 0, 1, () => speech.Volume, value => speech.Volume = value),
                new SliderPreference("Pitch", 0, 2, () => speech.Pitch, value => speech.Pitch = value)
            },
        });
    });
}
