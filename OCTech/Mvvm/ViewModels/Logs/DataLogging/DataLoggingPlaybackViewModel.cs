using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.ViewModels.Logs.DataLogging;

/// <summary>
/// A view model that can play back a data log opened as a file.
/// </summary>
public interface IHasDataLogging
{
    /// <summary>Gets a value indicating whether a data-log file is open for playback.</summary>
    bool OpenedDataLoggingAsFile { get; }
}

/// <summary>
/// Plays back a data log that the user opened as a file.
/// </summary>
public class DataLoggingPlaybackViewModel : ObservableObject, IHasDataLogging
{
    bool openedDataLoggingAsFile;

    /// <inheritdoc />
    public bool OpenedDataLoggingAsFile
    {
        get => openedDataLoggingAsFile;
        protected set => SetProperty(ref openedDataLoggingAsFile, value);
    }
}
