using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Checks the text entered for a preference.
/// </summary>
public interface IPreferenceValidation
{
    /// <summary>Gets why the text is refused, or null when it is valid.</summary>
    string Validate(string text);
}

internal sealed partial class IntPreferenceValidation
{
    /// <inheritdoc />
    public string Validate(string text) =>
        int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value) && value >= minimumValue && value <= maximumValue
            ? null
            : $"Enter a whole number from {minimumValue} to {maximumValue}.";
}

internal sealed partial class IPAddressV4PreferenceValidation
{
    /// <inheritdoc />
    public string Validate(string text) =>
        text?.Split('.') is { Length: 4 } && IPAddress.TryParse(text, out var address) && address.AddressFamily == AddressFamily.InterNetwork
            ? null
            : "Enter an IPv4 address: four numbers from 0 to 255, separated by dots.";
}

internal static class ArrayExtensions
{
    /// <summary>Gets the index of the first item that matches, or -1.</summary>
    public static int FindIndex<T>(this T[] items, Predicate<T> match) => Array.FindIndex(items, match);
}
