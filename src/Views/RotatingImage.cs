/*
 * An image that starts rotating through a messenger message when IsRotating turns on and snaps
 * back to 0 degrees when it turns off.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using OBDFusion.Messages;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class RotatingImage : Image
{
    public RotatingImage()
    {
        WeakReferenceMessenger.Default.Register<RotateImageMessage>(this, async (_, _) => await Rotate());
    }

    public bool IsRotating { set => SetValue(IsRotatingProperty, value); }

    private static void OnIsRotatingChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var image = (RotatingImage)bindable;
        var value = (bool)newValue;

        if (value)
        {
            // The message is broadcast to every registered RotatingImage, not only this one, so
            // each of them runs Rotate.
            WeakReferenceMessenger.Default.Send(new RotateImageMessage());
            return;
        }

        image.Rotation = 0.0;
    }
}
