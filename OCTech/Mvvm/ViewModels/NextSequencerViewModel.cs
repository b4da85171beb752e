/*
 * Base class for step-by-step flows. Next and Skip each ask the subclass for the following step
 * and pass it on through the Next event. An InvalidOperationException from that step becomes the
 * Error text instead.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Interfaces;

namespace OCTech.Mvvm.ViewModels;

public abstract class NextSequencerViewModel : ObservableObject
{
    string? error;

    protected NextSequencerViewModel()
    {
        NextCommand = new RelayCommand(() => Go(OnNext));
        SkipCommand = new RelayCommand(() => Go(OnSkip));
    }

    public event EventHandler<NextSequencerViewModel?>? Next;

    public IRelayCommand NextCommand { get; }

    public IRelayCommand SkipCommand { get; }

    public string? Error { get => error; protected set => SetProperty(ref error, value); }

    protected abstract NextSequencerViewModel? OnNext();

    /// <summary>
    /// Skip behaves like Next unless a subclass overrides it.
    /// </summary>
    protected virtual NextSequencerViewModel? OnSkip() => OnNext();

    void Go(Func<NextSequencerViewModel?> step)
    {
        try
        {
            // Error is cleared only after the step succeeds, and Next is raised even when the step
            // returns null.
            var next = step();
            Error = null;
            Next?.Invoke(this, next);
        }
        catch (InvalidOperationException exception)
        {
            // On failure Next is not raised, so the flow stays on this step.
            Error = exception.Message;
        }
    }
}

public interface ICanSimulationNextSequencerViewModel : ILifecycleResponder
{
}

public interface INotifyModelChanged
{
    event EventHandler? NotifyModelChanged;

    Task SaveChanges();
}

public class ListViewRowViewModel : ObservableObject
{
    public object? RowControl { get; set; }

    public object? GetRowControl() => RowControl;
}
