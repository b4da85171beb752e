namespace OBDFusion.Services;

/// <summary>
/// The colour of the app's navigation bar.
/// </summary>
internal interface INavigationBarColor
{
    /// <summary>Gets the background colour of the navigation bar.</summary>
    Color? NavigationBarBackgroundColor { get; }
}

internal static partial class UIHelper
{
    private sealed partial class NavigationBarColor
    {
        public Color? NavigationBarBackgroundColor => BarBackgroundColor;

        /// <summary>Gives the navigation page its bar colour back.</summary>
        internal void RestoreNavigationBarColor()
        {
            if (NavigationPage != null)
            {
                NavigationPage.BarBackgroundColor = BarBackgroundColor;
            }
        }
    }
}
