/*
 * Replays a recorded data log one reading at a time and republishes its values to a PID monitor.
 * The shared state is an index into the file's entries. Every navigation command, the play loop
 * and the display properties read or move that index. MoveTo is the one place that clamps it,
 * notifies the view and publishes values. Play waits the recorded time gap between entries, scaled
 * by the playback speed, and Pause cancels that wait through a CancellationTokenSource whose
 * presence also means playing.
 */
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.OBD2;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Units;
using OCTech.Utilities.Logging.Data;

namespace OCTech.Mvvm.ViewModels.Logs.DataLogging;

public interface IHasDataLogging
{
    bool OpenedDataLoggingAsFile { get; }
}

public class DataLoggingPlaybackViewModel : ObservableObject, IHasDataLogging
{
    const int FastStep = 10;
    bool openedDataLoggingAsFile;
    DataLogFileMetadata? playbackFile;
    IPIDMonitor? monitor;
    int position;
    int playbackSpeed = 1;
    CancellationTokenSource? playing;

    public bool OpenedDataLoggingAsFile
    {
        get => openedDataLoggingAsFile;
        protected set => SetProperty(ref openedDataLoggingAsFile, value);
    }

    public ICommand PlayCommand => new RelayCommand(Play);

    public ICommand PauseCommand => new RelayCommand(Pause);

    public ICommand StopCommand => new RelayCommand(CloseDataLogFile);

    public ICommand StepBackCommand => new RelayCommand(() => MoveTo(position - 1));

    public ICommand StepForwardCommand => new RelayCommand(() => MoveTo(position + 1));

    public ICommand RewindCommand => new RelayCommand(() => MoveTo(position - FastStep));

    public ICommand FastForwardCommand => new RelayCommand(() => MoveTo(position + FastStep));

    /// <summary>
    /// Cycles the speed through 1, 2, 4 and 8, then back to 1.
    /// </summary>
    public ICommand PlaybackSpeedCommand => new RelayCommand(() => PlaybackSpeed = playbackSpeed >= 8 ? 1 : playbackSpeed * 2);

    public int PlaybackSpeed
    {
        get => playbackSpeed;
        set => SetProperty(ref playbackSpeed, value);
    }

    public bool IsPlaying => playing != null;

    public string? PlaybackFileName => playbackFile?.Name;

    /// <summary>
    /// Shows a one-based position and the time since the first reading, e.g. the third of ten
    /// entries, recorded five seconds after the first, gives "3/10 00:05".
    /// </summary>
    public string PlaybackPosition => playbackFile is { Entries.Count: > 0 } file
        ? $"{position + 1}/{file.Entries.Count} {file.Entries[position].T - file.Entries[0].T:mm\\:ss}"
        : string.Empty;

    public IReadOnlyList<string> PlaybackValues => playbackFile is { Entries.Count: > 0 } file
        ? [.. file.Items.Where(i => file.Entries[position].V.ContainsKey(i.Key))
            .Select(i => string.Create(CultureInfo.CurrentCulture, $"{i.Name}: {file.Entries[position].V[i.Key]:0.##} {i.Unit}").TrimEnd())]
        : [];

    public void OpenDataLogFile(DataLogFileMetadata file, IPIDMonitor pidMonitor)
    {
        // Stops any running playback first; an empty file then throws before anything is replaced,
        // so the previous file stays open but paused.
        Pause();
        if (file.Entries.Count == 0)
        {
            throw new InvalidDataException($"{file.Name} holds no readings.");
        }

        playbackFile = file;
        monitor = pidMonitor;
        OnPropertyChanged(nameof(PlaybackFileName));
        MoveTo(0);
        OpenedDataLoggingAsFile = true;
    }

    public void CloseDataLogFile()
    {
        Pause();
        playbackFile = null;
        OnPropertyChanged(nameof(PlaybackFileName));
        OnPropertyChanged(nameof(PlaybackPosition));
        OnPropertyChanged(nameof(PlaybackValues));
        OpenedDataLoggingAsFile = false;
    }

    async void Play()
    {
        if (playbackFile == null || playing != null)
        {
            return;
        }

        // Keeps its own reference to this run's token source so the check after the loop can tell
        // whether this run is still the current one.
        var cancellation = playing = new CancellationTokenSource();
        OnPropertyChanged(nameof(IsPlaying));
        try
        {
            while (playbackFile != null && position < playbackFile.Entries.Count - 1)
            {
                // Divides the gap to the next reading by the speed, e.g. a 2 s gap at speed 4
                // waits 0.5 s; a negative gap from out-of-order timestamps waits zero.
                var wait = (playbackFile.Entries[position + 1].T - playbackFile.Entries[position].T) / playbackSpeed;
                await Task.Delay(wait < TimeSpan.Zero ? TimeSpan.Zero : wait, cancellation.Token);
                MoveTo(position + 1);
            }
        }
        catch (OperationCanceledException)
        {
        }

        // Clears the playing state only if no Pause or newer Play has replaced this run's token,
        // so a finished old run leaves a newer run untouched.
        if (playing == cancellation)
        {
            Pause();
        }
    }

    void Pause()
    {
        playing?.Cancel();
        playing = null;
        OnPropertyChanged(nameof(IsPlaying));
    }

    void MoveTo(int index)
    {
        if (playbackFile == null)
        {
            return;
        }

        // Clamps every move into the file, e.g. fast-forwarding 10 from index 2 of a 5-entry file
        // lands on index 4.
        position = Math.Clamp(index, 0, playbackFile.Entries.Count - 1);
        OnPropertyChanged(nameof(PlaybackPosition));
        OnPropertyChanged(nameof(PlaybackValues));
        var entry = playbackFile.Entries[position];
        foreach (var item in playbackFile.Items)
        {
            // Skips the first two characters of the key and parses the rest as a hexadecimal PID
            // id; items with no value here, an unparsable key or no matching standard PID are not
            // published.
            if (entry.V.TryGetValue(item.Key, out var value) && int.TryParse(item.Key.AsSpan(2), NumberStyles.HexNumber, null, out var id) && StandardPIDs.Get(id) is { } pid)
            {
                // Publishes the logged value as a new response marked with the "LOG" source and
                // stamped with the current time rather than the recorded time.
                monitor?.Publish(new PIDResponse(pid, "LOG", [], value, Unit.FromSymbol(item.Unit), DateTime.UtcNow));
            }
        }
    }
}
