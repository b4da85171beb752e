/*
 * Reports the running platform's name, taken from MAUI device information, as a string.
 */
namespace OBDFusion.Services;


public sealed class AppInformationService : MauiAppInformationService
{
    public sealed override string PlatformName => DeviceInfo.Platform.ToString();
}
