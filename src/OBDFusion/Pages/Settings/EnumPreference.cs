/*
 * Offers an enum's values as a list preference, with each member's name as its display text.
 */
using OCTech.Utilities;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

public sealed class EnumPreference<T> : ListPreference<T> where T : struct, System.Enum
{
    public EnumPreference(string name, Func<T> getter, Action<T> setter)
        : base(name, Enum.GetValues<T>(), Enum.GetNames<T>(), getter, setter)
    {
    }
}
