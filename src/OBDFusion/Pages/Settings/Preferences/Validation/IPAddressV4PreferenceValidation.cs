namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a preference validation for IPv4 addresses.
/// </summary>
internal sealed partial class IPAddressV4PreferenceValidation : IPreferenceValidation;
