/*
 * File names of the two flyout marks, one to hide and one to show.
 */
namespace OCTech.Resources.Images;

public static class FlyoutImageFiles
{
    public const string HideMark = "flyout_hide_mark.png";

    public const string ShowMark = "flyout_show_mark.png";
}
