/*
 * Backs a modal support-request form. Email and Message are bound properties, SendCommand
 * validates them and closes the modal with a trimmed ContactSupportInformation, and CancelCommand
 * closes it with false.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Primitives;

namespace OCTech.Mvvm.ViewModels.Support;

public class ContactSupportInformationViewModel : ModalViewModel
{
    string email = string.Empty;
    string message = string.Empty;
    string? error;

    public string Email { get => email; set => SetProperty(ref email, value); }

    public string Message { get => message; set => SetProperty(ref message, value); }

    public string? Error { get => error; private set => SetProperty(ref error, value); }

    public ICommand SendCommand => new RelayCommand(() =>
    {
        // Email is checked before Message, so when both are invalid only the e-mail error shows.
        // Any text containing '@' passes the e-mail check, and Error resets to null once both
        // checks pass.
        Error = !Email.Contains('@') ? "Enter your e-mail address." : string.IsNullOrWhiteSpace(Message) ? "Enter a message." : null;
        if (Error == null)
        {
            Close(true, new ContactSupportInformation { Email = Email.Trim(), Message = Message.Trim(), WasSent = true });
        }
    });

    public ICommand CancelCommand => new RelayCommand(() => Close(false));
}
