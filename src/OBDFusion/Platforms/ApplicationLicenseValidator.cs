using OCTech.AppCore.Services;

namespace OBDFusion.Platforms;

/// <summary>
/// Validates that the app is used by a licensed user.
/// </summary>
public sealed class ApplicationLicenseValidator : IApplicationLicenseValidator
{
    /// <summary>
    /// Event raised upon license verification complete.
    /// </summary>
    public event EventHandler? LicenseCheckComplete;

    /// <summary>
    /// Gets a value indicating whether the license check is complete.
    /// </summary>
    public bool IsLicenseCheckComplete { get; private set; } = true;

    /// <summary>
    /// Gets a value indicating whether the app is licensed.
    /// </summary>
    public bool IsLicensed { get; private set; } = false;

    /// <summary>
    /// Performs the license check and raises <see cref="LicenseCheckComplete"/>.
    /// </summary>
    public void PerformLicenseCheck()
    {
        // Every call sets both flags to true and raises the event synchronously on the caller's
        // thread. IsLicensed stays false until this runs.
        this.IsLicenseCheckComplete = true;
        this.IsLicensed = true;
        
        this.LicenseCheckComplete?.Invoke(this, EventArgs.Empty);
    }
}
