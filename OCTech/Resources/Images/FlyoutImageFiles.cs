namespace OCTech.Resources.Images;

/// <summary>
/// The images of the flyout menu's toggle button.
/// </summary>
public static class FlyoutImageFiles
{
    /// <summary>Shown while the flyout is expanded: a tap hides it.</summary>
    public const string HideMark = "flyout_hide_mark.png";

    /// <summary>Shown while the flyout is collapsed: a tap shows it.</summary>
    public const string ShowMark = "flyout_show_mark.png";
}
