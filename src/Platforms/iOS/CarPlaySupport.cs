/*
 * Holds the CarPlay texts, the list items and wait template of the CarPlay screens, the head
 * unit's scene connection, and an alert handler that forwards alerts to the connected scene's
 * delegate.
 */
using CarPlay;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;
using UIKit;

namespace OBDFusion
{
    public static partial class AppResources
    {
        public static partial class Interface
        {
            public const string ActionButtonConnect = "Connect";
            public const string ActionButtonDisconnect = "Disconnect";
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
    public delegate void ListHandler(ICPSelectableListItem item, Action completionBlock);

    public class ConfigurationListItem : CPListItem
    {
        public ConfigurationListItem(CarScreenLoggableItemConfiguration configuration, ListHandler handler)
            : base(configuration.Name, $"{configuration.LoggableItems.Count} PIDs")
        {
            Configuration = configuration;
            // Wraps the handler in a lambda so it fits the list item's handler property.
            Handler = (item, done) => handler(item, done);
        }

        public CarScreenLoggableItemConfiguration Configuration { get; }
    }

    public sealed class LoggableConfigurationListItem(ICarScreenLoggableItemConfiguration config, string text) : CPListItem(text, null)
    {
        public ICarScreenLoggableItemConfiguration Config { get; } = config;
    }

    public sealed class TemplateProvider
    {
        public static TemplateProvider Instance { get; } = new();

        /// <summary>
        /// One list section with one item; made once, as Instance is a single shared object.
        /// </summary>
        public CPTemplate CarPlayWaitSpinnerTemplate { get; } = new CPListTemplate("Reading…", [new CPListSection([new CPListItem("Please wait", "Reading the vehicle")])]);
    }
}

namespace OBDFusion.Platforms.iOS
{
    public static class CarPlayHeadUnit
    {
        public static CPTemplateApplicationScene? Scene { get; private set; }

        public static bool IsConnected => Scene != null;

        /// <summary>
        /// Creates a scene only when none exists, so repeated calls keep the same scene.
        /// </summary>
        public static void Connect() => Scene ??= CPTemplateApplicationScene.Connect(new CarPlaySceneDelegate());

        /// <summary>
        /// Clears the scene after disconnecting, so IsConnected becomes false and the next Connect
        /// makes a new scene.
        /// </summary>
        public static void Disconnect()
        {
            Scene?.Disconnect();
            Scene = null;
        }
    }

    public sealed class ConnectedCarScreenAlertHandler : ICarScreenAlertHandler
    {
        /// <summary>
        /// Takes the first connected CarPlay scene whose delegate handles alerts and forwards the
        /// call to it; with no such scene the result is false, the same as the negative answer.
        /// </summary>
        public Task<bool> PresentAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText) =>
            UIApplication.SharedApplication.ConnectedScenes.OfType<CPTemplateApplicationScene>().FirstOrDefault()?.Delegate is ICarScreenAlertHandler handler
                ? handler.PresentAlertAsync(title, message, positiveButtonText, negativeButtonText)
                : Task.FromResult(false);
    }
}
