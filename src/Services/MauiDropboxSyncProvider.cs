/*
 * Sealed DropboxSyncProvider subclass that declares no members; its behavior is inherited.
 */
namespace OBDFusion.Services;

using Microsoft.Maui.Platform;
using OCTech.AppCore.Services;
using OCTech.Resources.Localizables;

public sealed class MauiDropboxSyncProvider : DropboxSyncProvider
{
}
