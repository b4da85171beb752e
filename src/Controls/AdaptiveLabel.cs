using Microsoft.Maui.Controls;

namespace OBDFusion.Views;
public sealed class AdaptiveLabel : Label
{
    public bool DisplayLargeText
    {
        set
        {
            ChangeTextSize(value);
        }
    }



    static void OnDisplayLargeTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is AdaptiveLabel label)
        {
            if (newValue is bool c)
            {
                label.ChangeTextSize(c);
            }
        }
    }

    private void ChangeTextSize(bool c)
    {
        object? value = null;
        switch (c)
        {
            case true:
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
public class Button : Microsoft.Maui.Controls.Button
{
}
