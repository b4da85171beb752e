using OCTech.Maui;
using CommunityToolkit.Maui.Core.Handlers;
using Microsoft.Maui.Handlers;

namespace OBDFusion.Platforms;

internal static class Handlers
{
    [System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Trimming", "IL2026:Members annotated with 'RequiresUnreferencedCodeAttribute' require dynamic access otherwise can break functionality when trimming application code",  Justification = "<Pending>")]
    [System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("AOT", "IL3050:Calling members annotated with 'RequiresDynamicCodeAttribute' may break functionality when AOT compiling.", Justification = "<Pending>")]
    [System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Trimming", "IL3002:Using member 'OCTech.Maui.SafeAreaEdgesExtensions.set_SafeAreaEdges(Microsoft.Maui.Controls.View,Microsoft.Maui.SafeAreaEdges,System.Nullable{Microsoft.Maui.Thickness})' which has 'RequiresDynamicCodeAttribute' can break functionality when AOT compiling.", Justification = "<Pending>")]
    [System.Diagnostics.CodeAnalysis.UnconditionalSuppressMessage("Reflection", "IL2111", Justification = "<Pending>")]
    internal static void Customize()
    {
        EntryHandler.Mapper.AppendToMapping(nameof(PlatformConfigurationRegistry), (handler, view) =>
        {
#if IOS
            handler.PlatformView!.SetValueForKey(UIKit.UIColor.Clear, new Foundation.NSString("_keyboardEffect"));
#endif
        });

        PageHandler.Mapper.AppendToMapping(nameof(PageHandler), (_, page) =>
        {
            page.SafeAreaEdges = Microsoft.Maui.SafeAreaEdges.All;
        });

        WebViewHandler.Mapper.AppendToMapping("LocalDataMapper", (manager, view) =>
        {
        });
    }
}
