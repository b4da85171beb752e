/*
 * Base tabbed page that, on Android, disables swiping between tabs. It also colors the selected
 * tab with the application's "Primary" resource when that resource is a Color.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using OBDFusion.Services;
using TabbedPage = Microsoft.Maui.Controls.TabbedPage;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Performance", "CA1812:Avoid uninstantiated internal classes")]
public abstract class StyledTabbedPage : TabbedPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected StyledTabbedPage()
    {
        if (Application.Current is not Application baseApplication)
        {
            // With no current Application, neither setting is applied.
            return;
        }

        On<Android>().SetIsSwipePagingEnabled(false);
        // If the key is missing or holds something other than a Color, the default selected-item
        // color stays.
        if (((IDictionary<string, object>)baseApplication.Resources).TryGetValue("Primary", out var value) &&
            value is Color barSelectedItemColor)
        {
            On<Android>().SetBarSelectedItemColor(barSelectedItemColor);
        }
    }
}
