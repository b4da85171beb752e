// Stand-in for Apple's MapKit (Xamarin/.NET iOS binding): a map view that keeps its annotations and their views, asks its view-for-annotation callback, reuses views by identifier, and lists its pins as text.
using CoreLocation;
using UIKit;

namespace MapKit
{
    public interface IMKAnnotation
    {
        CLLocationCoordinate2D Coordinate { get; }
    }

    public class MKAnnotationView(IMKAnnotation annotation, string? reuseIdentifier) : UIView
    {
        public IMKAnnotation? Annotation { get; set; } = annotation;
        public string? ReuseIdentifier { get; } = reuseIdentifier;
        public virtual UIImage? Image { get; set; }
        public bool CanShowCallout { get; set; }
        public virtual void PrepareForReuse() { }
        public override string ToString() => $"{Annotation}" + (Image != null ? $" image {Image}" : "");
    }

    public class MKMarkerAnnotationView(IMKAnnotation annotation, string? reuseIdentifier) : MKAnnotationView(annotation, reuseIdentifier)
    {
        public UIColor? MarkerTintColor { get; set; }
        public override string ToString() => base.ToString() + (MarkerTintColor != null ? $" {MarkerTintColor}" : "");
    }

    public delegate MKAnnotationView MKMapViewAnnotation(MKMapView mapView, IMKAnnotation annotation);

    public class MKMapView : UIView
    {
        readonly List<MKAnnotationView> shown = new();
        readonly List<MKAnnotationView> reusable = new();

        public MKMapViewAnnotation? GetViewForAnnotation { get; set; }
        public IMKAnnotation[] Annotations => shown.Select(v => v.Annotation!).ToArray();

        /// <summary>
        /// The view is requested at once on each add, whereas MapKit asks for annotation views only
        /// when annotations come into the visible region of the map.
        /// </summary>
        public void AddAnnotation(IMKAnnotation annotation)
        {
            if (Annotations.Contains(annotation)) return;
            var view = GetViewForAnnotation?.Invoke(this, annotation) ?? new MKMarkerAnnotationView(annotation, null);
            view.Annotation = annotation;
            shown.Add(view);
        }

        public void RemoveAnnotation(IMKAnnotation annotation)
        {
            foreach (var view in shown.Where(v => v.Annotation == annotation).ToList())
            {
                shown.Remove(view);
                if (view.ReuseIdentifier != null) reusable.Add(view);
            }
        }

        public MKAnnotationView? DequeueReusableAnnotation(string identifier)
        {
            var view = reusable.FirstOrDefault(v => v.ReuseIdentifier == identifier);
            if (view == null) return null;
            reusable.Remove(view);
            view.PrepareForReuse();
            return view;
        }

        public string Describe() => string.Join("\n", shown);
    }
}

namespace Microsoft.Maui.Maps.Platform
{
    public partial class MauiMKMapView : MapKit.MKMapView
    {
    }
}
