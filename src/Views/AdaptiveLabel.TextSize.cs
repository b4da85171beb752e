/*
 * Switches the label between large and small font sizes taken from application resources. If the
 * resource is missing, or is not a double, FontSize keeps its current value.
 */
using Microsoft.Maui.Controls;

namespace OBDFusion.Views;
public sealed partial class AdaptiveLabel : Label
{
    private void ChangeTextSize(bool displayLargeText)
    {
        object? value = null;
        switch (displayLargeText)
        {
            case true:
                // Application.Current can be null, for example before start-up. In that case value
                // stays null and no size is applied.
                Application.Current?.Resources.TryGetValue("HeroicTextSize", out value);
                if (value is double d)
                {
                    FontSize = d;
                }
                break;
            case false:
                Application.Current?.Resources.TryGetValue("SmallerTextSize", out value);
                if (value is double d2)
                {
                    FontSize = d2;
                }
                break;
        }
    }

}
public partial class Button : Microsoft.Maui.Controls.Button
{
}
