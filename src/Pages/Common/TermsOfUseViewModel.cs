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
    /// <summary>The preference that holds whether the user accepted the terms of use.</summary>
    public const string TermsOfUseAcceptedKey = "TermsOfUseAccepted";

    /// <summary>Gets the state the page shows.</summary>
    public TermsOfUseViewModel Value => this;

    /// <summary>Gets or sets a value indicating whether the accept and refuse buttons show.</summary>
    public bool ShowAgreeButtons { get; set; } = true;

    public string TermsOfUse => "OBD Fusion reads and clears diagnostic data of your vehicle through an OBD-II adapter. " +
        "Do not use the app while driving. Clearing trouble codes turns off the check-engine light and resets the emission monitors; " +
        "the app's maker is not liable for damage to the vehicle, the adapter or other property, or for any loss that comes from using the app.";

    public bool PolicyIsVisible => true;

    public string PolicyTitle => "Privacy Policy";

    public string PolicyLine1 => "The app keeps your vehicles, logs and trips on this device.";

    public bool PolicyLine2Visible => true;

    public string PolicyLine2 => "Analytics and crash reports are sent only when you allow them in the settings.";

    public bool ShowRefuseButton => ShowAgreeButtons;

    public bool ShowAcceptButton => ShowAgreeButtons;

    /// <summary>Gets a value indicating whether the user accepted the terms of use.</summary>
    public bool IsAccepted => preferences.Get(TermsOfUseAcceptedKey, false);

    public ICommand AcceptCommand => new RelayCommand(() => Answer(true));

    public ICommand RefuseCommand => new RelayCommand(() => Answer(false));

    void Answer(bool accepted)
    {
        preferences.Set(TermsOfUseAcceptedKey, accepted);
        Close(accepted, accepted);
    }
}
