// Stand-in for Microsoft.Maui.Hosting: the app builder, its services, fonts and handler registrations, and the running platform application.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Microsoft.Maui.Hosting
{
    public sealed class MauiApp : IDisposable
    {
        internal MauiApp(IServiceProvider services) => Services = services;

        public IServiceProvider Services { get; }

        /// <summary>
        /// useDefaults is ignored here; MAUI uses it to add its default configuration.
        /// </summary>
        public static MauiAppBuilder CreateBuilder(bool useDefaults = true) => new();

        public void Dispose() => (Services as IDisposable)?.Dispose();
    }

    public sealed class MauiAppBuilder
    {
        internal MauiAppBuilder()
        {
            Services.AddLogging();
        }

        public IServiceCollection Services { get; } = new ServiceCollection();
        public ILoggingBuilder Logging => new LoggingBuilder(Services);
        internal Type? ApplicationType { get; set; }
        internal IMauiHandlersCollection Handlers { get; } = new MauiHandlersCollection();

        public MauiApp Build()
        {
            if (ApplicationType != null)
            {
                Services.AddSingleton(typeof(IApplication), sp => sp.GetRequiredService(ApplicationType));
            }

            return new MauiApp(Services.BuildServiceProvider());
        }

        sealed class LoggingBuilder(IServiceCollection services) : ILoggingBuilder
        {
            public IServiceCollection Services { get; } = services;
        }
    }

    public interface IMauiHandlersCollection : IList<(Type View, Type Handler)>
    {
    }

    sealed class MauiHandlersCollection : List<(Type View, Type Handler)>, IMauiHandlersCollection
    {
    }

    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string? alias = null);
    }

    sealed class FontCollection : IFontCollection
    {
        /// <summary>
        /// Fonts are not registered in this stub; the call only returns the collection.
        /// </summary>
        public IFontCollection AddFont(string filename, string? alias = null) => this;
    }

    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : class, IApplication
        {
            builder.ApplicationType = typeof(TApp);
            builder.Services.AddSingleton<TApp>();
            return builder;
        }

        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder, Func<IServiceProvider, TApp> implementationFactory) where TApp : class, IApplication
        {
            builder.ApplicationType = typeof(TApp);
            builder.Services.AddSingleton(implementationFactory);
            return builder;
        }

        public static MauiAppBuilder ConfigureMauiHandlers(this MauiAppBuilder builder, Action<IMauiHandlersCollection>? configureDelegate)
        {
            configureDelegate?.Invoke(builder.Handlers);
            return builder;
        }

        public static IMauiHandlersCollection AddHandler<TType, TTypeRender>(this IMauiHandlersCollection handlersCollection)
        {
            handlersCollection.Add((typeof(TType), typeof(TTypeRender)));
            return handlersCollection;
        }

        public static IMauiHandlersCollection AddHandler(this IMauiHandlersCollection handlersCollection, Type viewType, Type handlerType)
        {
            handlersCollection.Add((viewType, handlerType));
            return handlersCollection;
        }
    }
}

namespace Microsoft.Maui
{

    public interface IApplication
    {
    }

    public interface IPlatformApplication
    {
        static IPlatformApplication? Current { get; set; }

        IServiceProvider Services { get; }

        IApplication Application { get; }
    }

    public sealed class MauiContext(IServiceProvider services) : IMauiContext
    {
        public IServiceProvider Services { get; } = services;
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
}
