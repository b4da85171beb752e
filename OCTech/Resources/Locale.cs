using System.Globalization;

namespace OCTech.Resources;

/// <summary>The culture the app's texts, numbers and dates are shown in.</summary>
public static class Locale
{
    public static CultureInfo? InvariantCulture
    {
        get => CultureInfo.DefaultThreadCurrentUICulture;
        set
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = value;
            CultureInfo.CurrentCulture = value ?? CultureInfo.InstalledUICulture;
            CultureInfo.CurrentUICulture = value ?? CultureInfo.InstalledUICulture;
        }
    }
}
