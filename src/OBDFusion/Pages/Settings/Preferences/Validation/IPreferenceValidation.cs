/*
 * Validation rules take the entered text and return null when it is acceptable, or else a message
 * to show the user.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Checks the text entered for a preference.
/// </summary>
public interface IPreferenceValidation
{
    string Validate(string text);
}

internal sealed partial class IntPreferenceValidation
{
    /// <summary>
    /// Parses with the current culture and then checks the range inclusively: with limits 1 and 10,
    /// "5" gives null, while "11" or "x" gives the message.
    /// </summary>
    public string Validate(string text) =>
        int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value) && value >= minimumValue && value <= maximumValue
            ? null
            : $"Enter a whole number from {minimumValue} to {maximumValue}.";
}

internal sealed partial class IPAddressV4PreferenceValidation
{
    /// <summary>
    /// The four-part check matters because IPAddress.TryParse also accepts short forms such as
    /// "10.1". The family check rejects IPv6 text, and null text fails the first test.
    /// </summary>
    public string Validate(string text) =>
        text?.Split('.') is { Length: 4 } && IPAddress.TryParse(text, out var address) && address.AddressFamily == AddressFamily.InterNetwork
            ? null
            : "Enter an IPv4 address: four numbers from 0 to 255, separated by dots.";
}

internal static class ArrayExtensions
{
    public static int FindIndex<T>(this T[] items, Predicate<T> match) => Array.FindIndex(items, match);
}
