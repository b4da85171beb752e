using CarPlay;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;
using UIKit;

namespace OBDFusion
{
    /// <summary>
    /// The app's texts that the car screen shows.
    /// </summary>
    public static partial class AppResources
    {
        public static partial class Interface
        {
            public const string ActionButtonConnect1 = "Connect";
            public const string ActionButtonDisconnect2 = "Disconnect";
        }

        public static partial class ErrorTitles
        {
            public const string ErrorRetrievingTroubleCodesTitle = "Error Retrieving Trouble Codes";
        }

        public static partial class ErrorMessages
        {
            public const string Error_RetrievingTroubleCodes = "The trouble codes could not be read from the vehicle.";
        }
    }
}

namespace OBDFusion.Utilities
{
    /// <summary>Runs when the driver selects a row of a CarPlay list.</summary>
    public delegate void ListHandler(ICPSelectableListItem item, Action completionBlock);

    /// <summary>
    /// A CarPlay row that stands for a car screen.
    /// </summary>
    public class ConfigurationListItem : CPListItem
    {
        public ConfigurationListItem(CarScreenLoggableItemConfiguration configuration, ListHandler handler)
            : base(configuration.Name, $"{configuration.LoggableItems.Count} PIDs")
        {
            Configuration = configuration;
            Handler = (item, done) => handler(item, done);
        }

        public CarScreenLoggableItemConfiguration Configuration { get; }
    }

    /// <summary>
    /// A CarPlay row that activates a car screen when selected.
    /// </summary>
    public sealed class LoggableConfigurationListItem(ICarScreenLoggableItemConfiguration config, string text) : CPListItem(text, null)
    {
        public ICarScreenLoggableItemConfiguration Config { get; } = config;
    }

    /// <summary>
    /// The CarPlay templates the app reuses.
    /// </summary>
    public sealed class TemplateProvider
    {
        public static TemplateProvider Instance { get; } = new();

        /// <summary>Gets the template shown while the car is being read.</summary>
        public CPTemplate CarPlayWaitSpinnerTemplate { get; } = new CPListTemplate("Reading…", [new CPListSection([new CPListItem("Please wait", "Reading the vehicle")])]);
    }
}

namespace OBDFusion.Platforms.iOS
{
    /// <summary>
    /// The car's head unit on the stand-in CarPlay: plugging it in connects the app's CarPlay scene, as iOS does.
    /// </summary>
    public static class CarPlayHeadUnit
    {
        /// <summary>Gets the connected CarPlay scene, or null.</summary>
        public static CPTemplateApplicationScene? Scene { get; private set; }

        /// <summary>Gets a value indicating whether the head unit is plugged in.</summary>
        public static bool IsConnected => Scene != null;

        /// <summary>Plugs the head unit in: iOS creates the CarPlay scene and its delegate, which shows the templates.</summary>
        public static void Connect() => Scene ??= CPTemplateApplicationScene.Connect(new CarPlaySceneDelegate());

        /// <summary>Unplugs the head unit.</summary>
        public static void Disconnect()
        {
            Scene?.Disconnect();
            Scene = null;
        }
    }

    /// <summary>
    /// Shows the app's alerts on the connected CarPlay scene; without one, an alert is dropped.
    /// </summary>
    public sealed class ConnectedCarScreenAlertHandler : ICarScreenAlertHandler
    {
        /// <inheritdoc />
        public Task<bool> PresentAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText) =>
            UIApplication.SharedApplication.ConnectedScenes.OfType<CPTemplateApplicationScene>().FirstOrDefault()?.Delegate is ICarScreenAlertHandler handler
                ? handler.PresentAlertAsync(title, message, positiveButtonText, negativeButtonText)
                : Task.FromResult(false);
    }
}
