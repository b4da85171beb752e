namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a preference validation for IPv4 addresses.
/// </summary>
internal sealed class IPAddressV4PreferenceValidation : IPreferenceValidation;
