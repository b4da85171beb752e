using WelmeBex.Utilities;
using WelmeBex.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

public sealed class EnumPreference<T> : ListPreference<T> where T : struct, System.Enum
{
}
