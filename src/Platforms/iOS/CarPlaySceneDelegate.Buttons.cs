/*
 * Builds the CarPlay grid: connect, disconnect and trouble codes buttons, then one button per user
 * action the car screen configuration has. Button states are set from the adapter's current
 * connection status before the array is returned.
 */
using CarPlay;
using OCTech.AppCore.CarScreen;
using UIKit;

namespace OBDFusion.Platforms.iOS;

public sealed partial class CarPlaySceneDelegate
{
    /// <summary>
    /// Gives the key back unchanged, so the English key is the text shown.
    /// </summary>
    static string NSLocalizedString(string key, string comment) => key;

    CPGridButton[] CreateGridButtons()
    {
        // Kept in fields, unlike the trouble codes button, so other members can change them later.
        connectButton = new([AppResources.Interface.ActionButtonConnect], UIImage.GetSystemImage("car")!, ConnectButtonHandler);
        disconnectButton = new([AppResources.Interface.ActionButtonDisconnect], UIImage.GetSystemImage("xmark.circle")!, button => _ = scanToolHelperService.Adapter.DisconnectAsync());
        CPGridButton troubleCodesButton = new([NSLocalizedString("Trouble Codes", "Read the trouble codes")], UIImage.GetSystemImage("exclamationmark.triangle")!, _ => BeginReadAndDisplayTroubleCodes(() => { }));
        // A new tracker is made on each call and replaces the previous one.
        actionButtonTracker = new ActionButtonTracker(userInitiatedActionHandler, ActionButtonHandler, 0);
        // Actions appear in the order of UserInitiatedAction.All, skipping those the configuration
        // lacks.
        foreach (UserInitiatedAction action in UserInitiatedAction.All.Where(carScreenService.Configuration.HasAction))
        {
            actionButtonTracker.CreateAndAddButton(action);
        }

        SetGridButtonStates(scanToolHelperService.Adapter.Status.ConnectionStatus);
        return [connectButton, disconnectButton, troubleCodesButton, .. actionButtonTracker.Buttons];
    }

    private sealed partial class ActionButtonTracker
    {
        internal IEnumerable<CPGridButton> Buttons => gridButtons.Select(g => g.Button);

        /// <summary>
        /// Compares buttons by reference; gives null for a button this tracker did not create.
        /// </summary>
        internal IGridAction? FindGridAction(CPGridButton button) => gridButtons.FirstOrDefault(g => g.Button == button);
    }
}
