/*
 * Exposes the app's service provider and error service statically; either may be null.
 */
using OCTech.AppCore.Services;

namespace OBDFusion.Services;

internal static class StaticServiceProvider
{
    internal static IServiceProvider? Services => OBDFusion.App.Services;

    internal static IErrorService? ErrorService => OBDFusion.App.ErrorService;
}
