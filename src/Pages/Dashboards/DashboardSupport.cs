using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using OBDFusion.Services;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Settings.Dashboards;

namespace OBDFusion.Pages.Dashboards
{
    /// <summary>Registers the dashboards.</summary>
    public static class DashboardServiceCollectionExtensions
    {
        /// <summary>Registers the dashboard service, the dashboard view models and the map provider of map gauges.</summary>
        public static IServiceCollection AddDashboards(this IServiceCollection services)
        {
            services.AddSingleton<IDashboardService, DashboardService>();
            services.AddTransient<IItemDetailsViewModel, DashboardPageViewModel>();
            services.TryAddSingleton<IMainThreadService, MainThreadService>();
            services.AddSingleton<IUnitPreferences>(sp => sp.GetRequiredService<Preferences>());
            services.AddSingleton<IArcGaugePreferences>(sp => sp.GetRequiredService<Preferences>());
            services.AddSingleton<IDashboardPreferences>(sp => sp.GetRequiredService<Preferences>());
            foreach (var type in typeof(DashboardViewModel).Assembly.GetTypes().Where(t => t is { IsPublic: true, IsAbstract: false } && t.Name.EndsWith("ViewModel") && t.Namespace!.StartsWith(typeof(DashboardViewModel).Namespace!)))
            {
                services.AddTransient(type);
            }

            GaugeRenderingProvider.MapProviderFactory = () => new MapProvider(App.Services!.GetRequiredService<IMainThreadService>());
            return services;
        }
    }
}

namespace OBDFusion.Extensions
{
    /// <summary>Helpers for layouts.</summary>
    public static class LayoutExtensions
    {
        /// <summary>Sets the background colour, or the fallback, and shows or hides the layout's grid lines.</summary>
        public static void SetBackgroundColor(this Layout layout, Color? background, Color fallback, bool showGridLines)
        {
            layout.BackgroundColor = background ?? fallback;
            layout.ChildrenAsViews<GridLinesView>().ForEach(g => g.ShowGridLines = showGridLines);
        }

        /// <summary>Gets the children of a type.</summary>
        public static List<T> ChildrenAsViews<T>(this Layout layout) => layout.Children.OfType<T>().ToList();
    }
}

namespace OBDFusion.Styles
{
    /// <summary>The colours of graphs and dashboards.</summary>
    public static partial class GraphColors
    {
        public static readonly Color CarbonBlack = Color.FromArgb("#1E1E1E");
    }
}

namespace OBDFusion.Interfaces
{
    /// <summary>The parameters the vehicle offers.</summary>
    public interface IPidServices
    {
    }

    /// <summary>Filters of parameters.</summary>
    public interface IPidFilterServices
    {
    }

    /// <summary>The gauges of the app.</summary>
    public interface IGaugeService
    {
    }

    /// <summary>Caches of the app.</summary>
    public interface ICacheFCaches
    {
    }
}

namespace OBDFusion.MauiMvvm
{
    /// <summary>Shows short messages at the bottom of the screen.</summary>
    public interface ISnackbarDisplayer
    {
    }
}

namespace OBDFusion.Sounds
{
    internal static class PendingNamespace
    {
    }
}
