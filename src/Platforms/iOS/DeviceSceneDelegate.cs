/*
 * Registers the scene delegate name used for the device's own scene, relying entirely on the MAUI
 * base behaviour.
 */
using System.Runtime.CompilerServices;
using Foundation;
using Microsoft.Maui;
using ObjCRuntime;

namespace OBDFusion.Platforms.iOS;

[Register("DeviceSceneDelegate")]
public sealed class DeviceSceneDelegate : MauiUISceneDelegate
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DeviceSceneDelegate()
        : base() { }
}
