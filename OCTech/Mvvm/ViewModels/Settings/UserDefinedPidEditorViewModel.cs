/*
 * Editor for one user-defined PID. The constructor fills editable text fields from an existing PID
 * or from defaults; Save parses the mode and PID as hex, builds the PID into AdvancedUserPID and
 * raises Closed, or sets Message and keeps the editor open when input is rejected.
 */
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.OBD2.Parameters;

namespace OCTech.Mvvm.ViewModels.Settings;

public class UserDefinedPidEditorViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    string? message;

    public UserDefinedPidEditorViewModel(AdvancedUserPID? pid = null)
    {
        Name = pid?.Name;
        // New PIDs default to mode 01.
        Mode = (pid?.Mode ?? 1).ToString("X2");
        // Two hex digits for ids up to 0xFF, four above, so 0x0C shows as "0C" and 0x220C as
        // "220C".
        Pid = pid?.Id.ToString(pid.Id > 0xFF ? "X4" : "X2");
        Formula = pid?.Formula;
        Units = pid?.Units;
        Header = pid?.CustomHeader;
        SaveCommand = new RelayCommand(Save);
    }

    public event EventHandler<ClosedEventArgs>? Closed;

    public AdvancedUserPID? AdvancedUserPID { get; protected set; }

    public string? Name { get; set; }

    public string? Mode { get; set; }

    public string? Pid { get; set; }

    public string? Formula { get; set; }

    public string? Units { get; set; }

    public string? Header { get; set; }

    public string? Message { get => message; private set => SetProperty(ref message, value); }

    public ICommand SaveCommand { get; }

    void Save()
    {
        // The name needs a non-whitespace character; the mode must fit a byte and the PID a
        // ushort, both parsed as hex with invariant culture.
        if (string.IsNullOrWhiteSpace(Name) || !byte.TryParse(Mode, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var mode)
            || !ushort.TryParse(Pid, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var id))
        {
            Message = "Enter a name, and the mode and PID in hexadecimal, such as 01 and 0C.";
            return;
        }

        try
        {
            // Any FormatException the constructor throws is shown as the message, and the editor
            // stays open.
            AdvancedUserPID = new AdvancedUserPID(Name.Trim(), mode, id, Formula ?? string.Empty, Units, Header);
        }
        catch (FormatException e)
        {
            Message = e.Message;
            return;
        }

        // Raised only on success; the caller reads the result from AdvancedUserPID.
        Closed?.Invoke(this, new ClosedEventArgs(true));
    }
}
