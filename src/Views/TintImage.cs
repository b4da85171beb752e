namespace OBDFusion.Views;

#if IOS || MACCATALYST
using Microsoft.Maui.Platform;
#endif

public class TintImage : Image
{
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(
        nameof(TintColor),
        typeof(Color),
        typeof(TintImage),
        null,
        propertyChanged: OnTintColorPropertyChanged);

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }

    private static void OnTintColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var tintImage = (TintImage)bindable;

        if (newValue is Color tintColor)
        {
            tintImage.SetTintColor(tintColor);
        }
    }

    protected sealed override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        if (TintColor is not null)
        {
            SetTintColor(TintColor);
        }
    }

    private void SetTintColor(Color tintColor)
    {
#if IOS || MACCATALYST
        SetUIImageViewTintColor(Handler?.PlatformView as UIKit.UIImageView, tintColor);
#endif
    }

#if IOS || MACCATALYST
    private static void SetUIImageViewTintColor(UIKit.UIImageView? imageView, Color tintColor)
    {
        if (imageView is null)
        {
            return;
        }
        if (imageView.BackgroundColor == UIKit.UIColor.Gray)
        {
            imageView.TintColor = UIKit.UIColor.Gray;
            return;
        }
        imageView.TintColor = tintColor.ToPlatform();
    }
#endif
}
