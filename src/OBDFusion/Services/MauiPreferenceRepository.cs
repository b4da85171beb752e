/*
 * Maps IPreferenceRepository's string getter and its string, integer and boolean setters onto
 * MAUI's default Preferences store, with the section name passed in as the key.
 */
using OCTech.Utilities.Settings;

namespace OBDFusion.Services
{
    public sealed class MauiPreferenceRepository : IPreferenceRepository
    {
        /// <summary>
        /// A key that was never set yields null, because null is passed as the default.
        /// </summary>
        public string? GetString(string preferenceSection) => Microsoft.Maui.Storage.Preferences.Default.Get<string?>(preferenceSection, null);

        public void SetString(string preferenceSection, string value) => Microsoft.Maui.Storage.Preferences.Default.Set(preferenceSection, value);

        public void SetInt(string preferenceSection, int value) => Microsoft.Maui.Storage.Preferences.Default.Set(preferenceSection, value);

        public void SetBool(string preferenceSection, bool value) => Microsoft.Maui.Storage.Preferences.Default.Set(preferenceSection, value);
    }
}
