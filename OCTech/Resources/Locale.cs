/*
 * Reads and sets the app's UI culture. Setting it changes both the culture defaults for new
 * threads and the current thread's cultures.
 */
using System.Globalization;

namespace OCTech.Resources;

public static class Locale
{
    public static CultureInfo? InvariantCulture
    {
        get => CultureInfo.DefaultThreadCurrentUICulture;
        set
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = value;
            // A null value clears the defaults but puts the current thread on the installed UI
            // culture.
            CultureInfo.CurrentCulture = value ?? CultureInfo.InstalledUICulture;
            CultureInfo.CurrentUICulture = value ?? CultureInfo.InstalledUICulture;
        }
    }
}
