/*
 * TintImage that shows an event pin whose icon and tint follow its bound TripEventType. The pin
 * stays hidden until a different, visible event type is set. The EventType property-changed
 * callback sets visibility, image source and tint together.
 */
namespace OBDFusion.Pages.Trips;

using OCTech.Utilities.TripManagement;
using OBDFusion.Views;

public sealed class PinImage : TintImage
{
    public static readonly BindableProperty EventTypeProperty = BindableProperty.Create(
        nameof(EventType),
        typeof(TripEventType),
        typeof(PinImage),
        TripEventType.None,
        propertyChanged: OnEventTypePropertyChanged);

    /// <summary>
    /// The pin starts hidden. EventType defaults to None, and the callback ignores unchanged
    /// values, so only a real change can reveal it.
    /// </summary>
    public PinImage()
    {
        IsVisible = false;
    }

    public TripEventType EventType
    {
        get => (TripEventType)GetValue(EventTypeProperty);
        set => SetValue(EventTypeProperty, value);
    }

    private static void OnEventTypePropertyChanged(BindableObject bindable,
        object oldValue, object newValue)
    {
        if (bindable is PinImage pinImage &&
            newValue is TripEventType tripEvent &&
            oldValue is TripEventType oldTripEvent &&
            tripEvent != oldTripEvent)
        {
            // None and OBDConnectionChanged hide the pin. They still reach the default case below,
            // so their source and tint become the green hand pin.
            pinImage.IsVisible = tripEvent != TripEventType.None && tripEvent != TripEventType.OBDConnectionChanged;

            switch (tripEvent)
            {
                case TripEventType.HighGForce:
                    pinImage.Source = "icon_event_high_g_1.png";
                    pinImage.TintColor = Colors.Red;
                    break;

                case TripEventType.SpeedAlert:
                    pinImage.Source = "icon_event_speed_alert_1.png";
                    pinImage.TintColor = Colors.Red;
                    break;

                // Custom and every type not listed use the hand pin with RGB (90, 190, 90);
                // HighGForce and SpeedAlert get their own icons tinted red.
                case TripEventType.Custom:
                default:
                    pinImage.Source = "handpin.png";
                    pinImage.TintColor = Color.FromRgb(90, 190, 90);
                    break;
            }
        }
    }
}
