using OCTech.AppCore.Services;
using OCTech.Utilities;

#if ANDROID
using AndroidX.Core.Content;
#endif

namespace OBDFusion.Services;

public sealed class MauiClipboardService : IClipboardService
{
    public bool HasText
    {
        get => Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.HasText;
    }
}
