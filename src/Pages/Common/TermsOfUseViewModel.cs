/*
 * Holds the terms and policy texts and stores the user's answer under TermsOfUseAcceptedKey.
 * Accepting or refusing writes the answer before closing, so IsAccepted already reflects it for
 * whoever awaits the close.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using OCTech.Mvvm.ViewModels;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Common;

/// <summary>
/// The terms of use and the privacy policy; with the agree buttons, accepting or refusing records the user's answer and closes the page.
/// </summary>
public sealed class TermsOfUseViewModel(Preferences preferences) : ModalViewModel
{
    public const string TermsOfUseAcceptedKey = "TermsOfUseAccepted";

    public TermsOfUseViewModel Value => this;

    public bool ShowAgreeButtons { get; set; } = true;

    public string TermsOfUse => "Do not use the app while driving. Clearing trouble codes resets the emission monitors. The app's maker is not liable for damage or loss from its use.";

    public bool PolicyIsVisible => true;

    public string PolicyTitle => "Privacy Policy";

    public string PolicyLine1 => "Your vehicles, logs and trips stay on this device.";

    public bool PolicyLine2Visible => true;

    public string PolicyLine2 => "Analytics are sent only when you allow them.";

    /// <summary>
    /// Both buttons follow ShowAgreeButtons, so a read-only view hides both.
    /// </summary>
    public bool ShowRefuseButton => ShowAgreeButtons;

    public bool ShowAcceptButton => ShowAgreeButtons;

    /// <summary>
    /// This reads the preference on each access and is false until an answer has been stored.
    /// </summary>
    public bool IsAccepted => preferences.Get(TermsOfUseAcceptedKey, false);

    /// <summary>
    /// Each read creates a new command object.
    /// </summary>
    public ICommand AcceptCommand => new RelayCommand(() => Answer(true));

    public ICommand RefuseCommand => new RelayCommand(() => Answer(false));

    void Answer(bool accepted)
    {
        preferences.Set(TermsOfUseAcceptedKey, accepted);
        Close(accepted, accepted);
    }
}
