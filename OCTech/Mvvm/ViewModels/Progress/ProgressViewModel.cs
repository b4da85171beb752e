/*
 * Progress dialog view models: a text-only one with an optional cancel action, and a percentage
 * bar tied to a CancellationTokenSource. Both close at most once: the first CloseAsync raises
 * CloseRequested and later calls complete immediately. Both cancel commands signal cancellation
 * before closing.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Interfaces;

namespace OCTech.Mvvm.ViewModels.Progress;

public class ProgressViewModel : ObservableObject, IProgressView, ICloseableAsync
{
    string text = string.Empty;
    Action? cancel;

    public event AsyncEventHandler? CloseRequested;

    public string Text { get => text; private set => SetProperty(ref text, value); }

    /// <summary>
    /// Cancel is offered only while an action is set; SetIndeterminateProgressState re-announces
    /// this.
    /// </summary>
    public bool CanCancel => cancel != null;

    public ICommand CancelCommand => new AsyncRelayCommand(() =>
    {
        cancel?.Invoke();
        return CloseAsync();
    });

    public bool IsClosed { get; private set; }

    public void SetIndeterminateProgressState(string statusMessage, Action? cancel)
    {
        this.cancel = cancel;
        Text = statusMessage;
        OnPropertyChanged(nameof(CanCancel));
    }

    public Task CloseAsync()
    {
        // Only the first call raises CloseRequested; with no handler it returns a completed task.
        var first = !IsClosed;
        IsClosed = true;
        return first ? CloseRequested?.Invoke(this, EventArgs.Empty) ?? Task.CompletedTask : Task.CompletedTask;
    }
}

public class ProgressBarViewModel : ObservableObject, IProgressBarView, ICloseableAsync
{
    string statusMessage = string.Empty;
    double percentComplete;

    public event AsyncEventHandler? CloseRequested;

    public CancellationTokenSource? CancellationTokenSource { get; set; }

    public string StatusMessage
    {
        get => statusMessage;
        set
        {
            if (SetProperty(ref statusMessage, value))
            {
                OnPropertyChanged(nameof(ProgressIndicatorText));
            }
        }
    }

    public double PercentComplete
    {
        get => percentComplete;
        set
        {
            // Values are clamped to 0..100: 150 stores 100, giving a Progress of 1.0 and a
            // ProgressText of 100%. Progress and ProgressText are announced only on real changes.
            if (SetProperty(ref percentComplete, Math.Clamp(value, 0, 100)))
            {
                OnPropertyChanged(nameof(Progress));
                OnPropertyChanged(nameof(ProgressText));
            }
        }
    }

    public string ProgressIndicatorText => StatusMessage;

    public double Progress => PercentComplete / 100;

    /// <summary>
    /// Rounds to a whole percent, e.g. 33.6 shows 34%.
    /// </summary>
    public string ProgressText => $"{PercentComplete:0}%";

    public bool IsVisible => !IsClosed;

    public bool IsClosed { get; private set; }

    public ICommand CancelCommand => new AsyncRelayCommand(() =>
    {
        CancellationTokenSource?.Cancel();
        return CloseAsync();
    });

    public Task CloseAsync()
    {
        var first = !IsClosed;
        IsClosed = true;
        // IsVisible is re-announced on every call, even when already closed.
        OnPropertyChanged(nameof(IsVisible));
        return first ? CloseRequested?.Invoke(this, EventArgs.Empty) ?? Task.CompletedTask : Task.CompletedTask;
    }
}
