/*
 * Exposes one user-initiated car screen action as a named on/off option bound to a shared car
 * screen configuration. Reading state and writing state both go straight to that configuration, so
 * several options built over the same configuration always agree with it. After every write the
 * optional callback runs, which lets the owner persist the change.
 */
using OCTech.AppCore.CarScreen;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed class CarScreenActionOption
{
    private readonly UserInitiatedAction userAction;

    private readonly CarScreenConfiguration configuration;

    private readonly Action? changed;

    public CarScreenActionOption(UserInitiatedAction userAction, CarScreenConfiguration configuration, Action? changed = null)
    {
        this.userAction = userAction;
        this.configuration = configuration;
        this.changed = changed;
    }

    public string Name
    {
        get
        {
            // Maps the action identifier to its localized label; an identifier outside these five
            // throws ArgumentOutOfRangeException.
            return userAction.Identifier switch
            {
                var s when s == UserInitiatedAction.StartStopRecordDriveIdentifier => AppStrings.StartStopDriveRecord,
                var s when s == UserInitiatedAction.PauseResumeIdentifier => AppStrings.PauseOrResumeDataProvider,
                var s when s == UserInitiatedAction.SendScreenshotsIdentifier => AppStrings.SendScreenshot,
                var s when s == "Back/Next" => AppStrings.BackNext,
                var s when s == UserInitiatedAction.SelectIdentifier => AppStrings.Select,
                _ => throw new ArgumentOutOfRangeException(),
            };
        }
    }

    public bool IsEnabled
    {
        // The Select action is not kept in the action set; it is the configuration's single-option
        // flag instead.
        get => userAction.Identifier == UserInitiatedAction.SelectIdentifier ? configuration.SingleOptionMode : configuration.HasAction(userAction);
        set
        {
            if (userAction.Identifier != UserInitiatedAction.SelectIdentifier)
            {
                if (value)
                {
                    configuration.AddAction(userAction);
                }
                else
                {
                    configuration.RemoveAction(userAction);
                }
            }
            else
            {
                configuration.SingleOptionMode = value;
            }

            // Runs on every assignment, even when the value is unchanged, because there is no
            // equality check above.
            changed?.Invoke();
        }
    }
}
