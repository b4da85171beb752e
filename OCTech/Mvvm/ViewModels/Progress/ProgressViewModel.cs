using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Interfaces;

namespace OCTech.Mvvm.ViewModels.Progress;

/// <summary>
/// The state of a progress dialog without a percentage; it can cancel the work when a cancel action is given.
/// </summary>
public class ProgressViewModel : ObservableObject, IProgressView, ICloseableAsync
{
    string text = string.Empty;
    Action? cancel;

    /// <inheritdoc />
    public event AsyncEventHandler? CloseRequested;

    /// <summary>Gets the status shown.</summary>
    public string Text { get => text; private set => SetProperty(ref text, value); }

    /// <summary>Gets a value indicating whether the user can cancel the work.</summary>
    public bool CanCancel => cancel != null;

    /// <summary>Gets the command that cancels the work and closes the dialog.</summary>
    public ICommand CancelCommand => new AsyncRelayCommand(() =>
    {
        cancel?.Invoke();
        return CloseAsync();
    });

    /// <summary>Gets a value indicating whether the dialog was closed.</summary>
    public bool IsClosed { get; private set; }

    /// <inheritdoc />
    public void SetIndeterminateProgressState(string statusMessage, Action? cancel)
    {
        this.cancel = cancel;
        Text = statusMessage;
        OnPropertyChanged(nameof(CanCancel));
    }

    /// <inheritdoc />
    public Task CloseAsync()
    {
        var first = !IsClosed;
        IsClosed = true;
        return first ? CloseRequested?.Invoke(this, EventArgs.Empty) ?? Task.CompletedTask : Task.CompletedTask;
    }
}

/// <summary>
/// The state of a progress dialog with a percentage and a cancel button, which cancels the token source.
/// </summary>
public class ProgressBarViewModel : ObservableObject, IProgressBarView, ICloseableAsync
{
    string statusMessage = string.Empty;
    double percentComplete;

    /// <inheritdoc />
    public event AsyncEventHandler? CloseRequested;

    /// <summary>Gets or sets the token source that the cancel button cancels.</summary>
    public CancellationTokenSource? CancellationTokenSource { get; set; }

    /// <inheritdoc />
    public string StatusMessage { get => statusMessage; set => SetProperty(ref statusMessage, value); }

    /// <inheritdoc />
    public double PercentComplete { get => percentComplete; set => SetProperty(ref percentComplete, Math.Clamp(value, 0, 100)); }

    /// <summary>Gets the status shown above the bar.</summary>
    public string ProgressIndicatorText => StatusMessage;

    /// <summary>Gets the progress, from 0 to 1.</summary>
    public double Progress => PercentComplete / 100;

    /// <summary>Gets the percentage as text.</summary>
    public string ProgressText => $"{PercentComplete:0}%";

    /// <summary>Gets a value indicating whether the dialog shows.</summary>
    public bool IsVisible => !IsClosed;

    /// <summary>Gets a value indicating whether the dialog was closed.</summary>
    public bool IsClosed { get; private set; }

    /// <summary>Gets the command that cancels the work and closes the dialog.</summary>
    public ICommand CancelCommand => new AsyncRelayCommand(() =>
    {
        CancellationTokenSource?.Cancel();
        return CloseAsync();
    });

    /// <inheritdoc />
    public Task CloseAsync()
    {
        var first = !IsClosed;
        IsClosed = true;
        OnPropertyChanged(nameof(IsVisible));
        return first ? CloseRequested?.Invoke(this, EventArgs.Empty) ?? Task.CompletedTask : Task.CompletedTask;
    }
}
