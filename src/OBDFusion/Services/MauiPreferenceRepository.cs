using OCTech.Utilities.Settings;

namespace OBDFusion.Services
{
    public sealed class MauiPreferenceRepository : IPreferenceRepository
    {
        public void SetString(string preferenceSection, string value)
        {
        }

        public void SetInt(string preferenceSection, int value)
        {
        }

        public void SetBool(string preferenceSection, bool value) => Microsoft.Maui.Storage.Preferences.Default.Set(preferenceSection, value);
    }
}
