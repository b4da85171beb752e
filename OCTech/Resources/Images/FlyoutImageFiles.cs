namespace OCTech.Resources.Images;

/// <summary>The images of the flyout menu's toggle button.</summary>
public static class FlyoutImageFiles
{
    public const string HideMark = "flyout_hide_mark.png";

    public const string ShowMark = "flyout_show_mark.png";
}
