// Stand-in for Microsoft.Maui.Maps and Microsoft.Maui.Controls.Maps: the map view with its pins and visible region, spans and distances, and the map handler.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Maps.Platform;

namespace Microsoft.Maui.Maps
{
    public enum MapType { Street, Satellite, Hybrid }

    public readonly struct Distance(double meters)
    {
        public double Meters { get; } = meters;
        public double Kilometers => Meters / 1000;

        public static Distance FromMeters(double meters) => new(meters);
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = 6371 * 2 * Math.PI;

        public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Clamp(latitudeDegrees, 0, 90);
            LongitudeDegrees = Math.Clamp(longitudeDegrees, 0, 180);
        }

        public Location Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Location center, Distance radius) => new(center,
            2 * radius.Kilometers / EarthCircumferenceKm * 360,
            2 * radius.Kilometers / (EarthCircumferenceKm * Math.Cos(center.Latitude * Math.PI / 180)) * 360);
    }

    public interface IMapPin : IElement
    {
        string Label { get; }
        string? Address { get; }
        Location Location { get; }
        object? MarkerId { get; set; }
    }

    public interface IMap : IView
    {
        MapType MapType { get; }
        IList<IMapPin> Pins { get; }
        void MoveToRegion(MapSpan region);
    }
}

namespace Microsoft.Maui.Maps.Platform
{
    using Microsoft.Maui.Maps.Handlers;

    public partial class MauiMKMapView
    {
        /// <summary>
        /// The platform view only holds its handler; no native map exists in this stub.
        /// </summary>
        public MauiMKMapView(IMapHandler handler) => Handler = handler;

        internal IMapHandler Handler { get; }
    }
}

namespace Microsoft.Maui.Maps.Handlers
{
    public interface IMapHandler : IViewHandler
    {
        new IMap VirtualView { get; }
        new MauiMKMapView PlatformView { get; }
    }

    public partial class MapHandler : IMapHandler
    {
        IMap? virtualView;
        MauiMKMapView? platformView;

        public IMap VirtualView => virtualView ?? throw new InvalidOperationException("VirtualView cannot be null here");
        public MauiMKMapView PlatformView => platformView ?? throw new InvalidOperationException("PlatformView cannot be null here");
        public IMauiContext? MauiContext { get; private set; }
        object? IElementHandler.PlatformView => platformView;
        IElement? IElementHandler.VirtualView => virtualView;

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

        public void SetVirtualView(IElement view)
        {
            virtualView = (IMap)view;
            if (platformView == null)
            {
                platformView = CreatePlatformView();
                ConnectHandler(platformView);
            }

            if (view.Handler != this)
            {
                view.Handler = this;
            }
        }

        /// <summary>
        /// Empty here, so property changes never reach the platform view, unlike MAUI, where the
        /// handler's mapper applies them.
        /// </summary>
        public void UpdateValue(string property)
        {
        }

        public void DisconnectHandler()
        {
            if (platformView != null)
            {
                DisconnectHandler(platformView);
                platformView = null;
            }

            if (virtualView?.Handler == this)
            {
                virtualView.Handler = null;
            }

            virtualView = null;
        }

        protected virtual MauiMKMapView CreatePlatformView() => new(this);

        protected virtual void ConnectHandler(MauiMKMapView platformView)
        {
        }

        protected virtual void DisconnectHandler(MauiMKMapView platformView)
        {
        }
    }
}

namespace Microsoft.Maui.Controls.Maps
{
    public class Pin : Element, IMapPin
    {
        /// <summary>
        /// Label, Address and Location are plain properties here, unlike MAUI, where each is
        /// bindable; all three start null.
        /// </summary>
        public string Label { get; set; } = default(string);
        public string? Address { get; set; } = default(string);
        public Location Location { get; set; } = default(Location);
        public object? MarkerId { get; set; }

        public override string ToString() => string.Create(CultureInfo.InvariantCulture, $"{Label} ({Location?.Latitude:0.#####}, {Location?.Longitude:0.#####})");
    }

    public class Map : View, IMap
    {
        public static readonly BindableProperty VisibleRegionProperty = BindableProperty.Create(nameof(VisibleRegion), typeof(MapSpan), typeof(Map));

        readonly ObservableCollection<Pin> pins = new();

        public Map() => pins.CollectionChanged += OnPinsChanged;

        public Map(MapSpan region) : this() => MoveToRegion(region);

        /// <summary>
        /// MapType is a plain property in this stub, unlike MAUI, where it is bindable.
        /// </summary>
        public MapType MapType { get; set; } = MapType.Street;
        public IList<Pin> Pins => pins;

        public MapSpan? VisibleRegion { get => (MapSpan?)GetValue(VisibleRegionProperty); private set => SetValue(VisibleRegionProperty, value); }

        IList<IMapPin> IMap.Pins => pins.Cast<IMapPin>().ToList();

        /// <summary>
        /// VisibleRegion is set at once, unlike MAUI, where the request goes to the handler and
        /// VisibleRegion changes when the platform map reports its new region.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));

        void OnPinsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (var pin in LogicalChildren.OfType<Pin>().ToList())
                {
                    RemoveLogicalChild(pin);
                }
            }

            foreach (Pin pin in e.OldItems ?? Array.Empty<Pin>())
            {
                RemoveLogicalChild(pin);
            }

            foreach (Pin pin in e.NewItems ?? Array.Empty<Pin>())
            {
                AddLogicalChild(pin);
            }
        }
    }
}
