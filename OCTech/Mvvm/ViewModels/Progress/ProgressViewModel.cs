using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.ViewModels.Progress;

/// <summary>
/// The state of a progress dialog without a percentage.
/// </summary>
public class ProgressViewModel : ObservableObject
{
}
