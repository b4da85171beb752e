using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.OBD2.Parameters;

namespace OCTech.Mvvm.ViewModels.Settings;

/// <summary>
/// Edits one user-defined PID.
/// </summary>
public class UserDefinedPidEditorViewModel : ObservableObject
{
    /// <summary>Gets the PID being edited.</summary>
    public AdvancedUserPID? AdvancedUserPID { get; protected set; }
}
