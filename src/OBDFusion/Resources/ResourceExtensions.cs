/*
 * Turns the parts of an out-of-range message into text: the name is returned unchanged and the
 * limits are formatted with the current culture.
 */
namespace OBDFusion.Resources;

/// <summary>
/// Formats the parts of the out-of-range messages.
/// </summary>
public static class ResourceExtensions
{
    public static string OutOfRangeArgument_PropertyName(string name) => name;

    public static string OutOfRangeArgument_MinimumValue(int value) => value.ToString(System.Globalization.CultureInfo.CurrentCulture);

    public static string OutOfRangeArgument_MaximumValue(int value) => value.ToString(System.Globalization.CultureInfo.CurrentCulture);
}
