/*
 * Extends the MapKit-based map handler so custom pins can show a marker tint or an icon image.
 * PlatformMapPins installs a callback on the native map view, which MapKit calls to get the view
 * for each annotation. The callback finds the pin whose MarkerId is that annotation and styles a
 * reusable marker view from it. RefreshPin removes and re-adds an annotation so MapKit asks that
 * callback again after a pin changes.
 */
using Microsoft.Maui.Maps;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Maps.Handlers;
using Microsoft.Maui.Maps.Platform;
using Microsoft.Maui.Controls.Maps;
using MapKit;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Platform;
using System.Linq;
using Microsoft.Maui.Graphics;
using System.Diagnostics;

namespace OBDFusion.Maps.Handlers
{
    public sealed class CustomMapHandler : MapHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CustomMapHandler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuspendElementUpdates()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeElementUpdates()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuspendPinsUpdates()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumePinUpdates()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void CustomMapElements(IMapHandler handler, IMap map)
        {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void CustomMapPins(IMapHandler handler, IMap map)
        {
         
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected sealed override void ConnectHandler(MauiMKMapView platformView)
        {
            base.ConnectHandler(platformView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected sealed override void DisconnectHandler(MauiMKMapView platformView)
        {
            base.DisconnectHandler(platformView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void PlatformMapPins(IMapHandler handler, IMap virtualMap)
        {
            Assumption.AssertIsNotNull(handler.MauiContext, nameof(handler.MauiContext));

            // Only OMap maps with at least one pin install the callback; with zero pins it stays
            // unset until a later call.
            if (handler.VirtualView is OMap map)
            {
                var pins = map.Pins;

                if (pins.Count == 0) 
                {
                    return;
                }

                // The callback is set only when none exists, so repeated pin updates do not
                // replace it. It reads map.Pins at call time, so pins added later are still found.
                if (handler.PlatformView.GetViewForAnnotation == null)
                {
                    Debug.WriteLine("[NATIVE MAP] Custom Map Handler setting 'ViewForAnnotation' map setting to [c.MapPins;]");

                    handler.PlatformView.GetViewForAnnotation = (mapView, annotation) =>
                    {
                        MKAnnotationView view = null;

                        var pin = map.Pins.FirstOrDefault(p => Equals(p.MarkerId, annotation));

                        if (pin != null)
                        {
                            const string id = "pin";

                            // All custom pins share the "pin" reuse identifier, so a dequeued view
                            // may still carry another pin's settings, which is why the annotation
                            // and image are reset below.
                            view = mapView.DequeueReusableAnnotation(id);

                            if (pin is OMapPin customPin)
                            {
                                view ??= new MKMarkerAnnotationView(annotation, id);
                                view.Annotation = annotation;
                                view.Image = null;
                                view.CanShowCallout = true;

                                // Without an icon, the marker is tinted with the pin's color, or
                                // left at the default tint when Color is null.
                                if (customPin.Icon == null)
                                {
                                    ((MKMarkerAnnotationView)view).MarkerTintColor = customPin.Color?.ToPlatform();

                                    return view;
                                }

                                var image = customPin.Icon;

                                // The image load may complete after the view is returned, so Image
                                // is assigned in the callback; a null result sets Image to null.
                                image.LoadImage(handler.MauiContext, result => 
                                {
                                    var pinView = result?.Value;

                                    view.Image = pinView;
                                
                                    view.ReloadInputViews();
                                });
                            }
                        }

                        // For a pin that is not an OMapPin, or when no pin matches, this returns
                        // whatever was dequeued, which may be null.
                        return view;
                    };
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddMarker(IMapPin mapPin, MapKit.IMKAnnotation annotation)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RefreshPin(IMapPin mapPin)
        {
            if (mapPin.MarkerId is not IMKAnnotation pin)
            {
                return;
            }

            // Removing then adding the same annotation makes MapKit request its view again,
            // rebuilding the marker from the pin's current color and icon.
            if (mapPin is OMapPin)
            {
                PlatformView.RemoveAnnotation(pin);
                PlatformView.AddAnnotation(pin);
            }
        }
    }
}
