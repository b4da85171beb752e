/*
 * Exposes the stored bar background colour through INavigationBarColor, and puts it back on the
 * navigation page when one is set; otherwise restoring does nothing.
 */
namespace OBDFusion.Services;

/// <summary>
/// The colour of the app's navigation bar.
/// </summary>
internal interface INavigationBarColor
{
    Color? NavigationBarBackgroundColor { get; }
}

internal static partial class UIHelper
{
    private sealed partial class NavigationBarColor
    {
        public Color? NavigationBarBackgroundColor => BarBackgroundColor;

        internal void RestoreNavigationBarColor()
        {
            if (NavigationPage != null)
            {
                NavigationPage.BarBackgroundColor = BarBackgroundColor;
            }
        }
    }
}
