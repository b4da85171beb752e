/*
 * Implements IPlatformDeviceSignatureProvider with an empty body, adding no members of its own.
 */
using OCTech.Utilities.Services;
using OCTech.AppCore.Services;

namespace OBDFusion.Services;

public sealed class PlatformDeviceSignatureProvider : IPlatformDeviceSignatureProvider
{
}
