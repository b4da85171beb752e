// Stand-in for Plugin.Maui.Audio: players with no sound device that play for as long as the stream would last as 16-bit 44.1 kHz mono, then raise PlaybackEnded.
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace Plugin.Maui.Audio;

public interface IAudioManager
{
    IAudioPlayer CreatePlayer(Stream audioStream);
}

public interface IAudioPlayer : IDisposable
{
    event EventHandler? PlaybackEnded;
    double Duration { get; }
    double CurrentPosition { get; }
    double Volume { get; set; }
    bool Loop { get; set; }
    bool IsPlaying { get; }
    bool CanSeek { get; }
    void Play();
    void Pause();
    void Stop();
    void Seek(double position);
}

public sealed class AudioManager : IAudioManager
{
    public static IAudioManager Current { get; } = new AudioManager();

    public static List<(DateTime At, double From, double Duration)> Plays { get; } = new();

    public IAudioPlayer CreatePlayer(Stream audioStream) => new AudioPlayer(audioStream);
}

sealed class AudioPlayer : IAudioPlayer
{
    readonly Stopwatch clock = new();
    Timer? timer;
    int run;
    double from, volume = 1;

    public AudioPlayer(Stream stream)
    {
        var bytes = stream.CanSeek ? stream.Length - stream.Position : 0;
        if (!stream.CanSeek)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            bytes = copy.Length;
        }

        // Only the byte count sets the length here, and any file header counts as sound, while the
        // real player decodes the stream; 441000 bytes give 5 seconds, and an empty stream gives
        // half a second.
        Duration = bytes > 0 ? bytes / 88200d : 0.5;
    }

    public event EventHandler? PlaybackEnded;

    public double Duration { get; }
    public double CurrentPosition => Math.Min(Duration, from + clock.Elapsed.TotalSeconds);
    public double Volume { get => volume; set => volume = Math.Clamp(value, 0, 1); }
    public bool Loop { get; set; }
    public bool IsPlaying => clock.IsRunning;
    public bool CanSeek => true;

    public void Play()
    {
        lock (clock)
        {
            Halt(IsPlaying || CurrentPosition >= Duration ? 0 : CurrentPosition);
            Run();
        }

        lock (AudioManager.Plays)
            AudioManager.Plays.Add((DateTime.Now, from, Duration));
    }

    public void Pause()
    {
        lock (clock)
            Halt(CurrentPosition);
    }

    public void Stop()
    {
        lock (clock)
            Halt(0);
    }

    public void Seek(double position)
    {
        lock (clock)
        {
            var playing = IsPlaying;
            Halt(Math.Clamp(position, 0, Duration));
            if (playing)
                Run();
        }
    }

    public void Dispose() => Stop();

    void Halt(double position)
    {
        run++;
        timer?.Dispose();
        clock.Reset();
        from = position;
    }

    void Run()
    {
        var current = run;
        clock.Start();
        timer = new Timer(_ => End(current), null, TimeSpan.FromSeconds(Duration - from), Timeout.InfiniteTimeSpan);
    }

    void End(int ended)
    {
        lock (clock)
        {
            if (ended != run)
                return;
            Halt(Loop ? 0 : Duration);
            if (Loop)
            {
                Run();
                return;
            }
        }

        if (Dispatcher.Main.IsRunning)
            Dispatcher.Main.Dispatch(() => PlaybackEnded?.Invoke(this, EventArgs.Empty));
        else
            PlaybackEnded?.Invoke(this, EventArgs.Empty);
    }
}
