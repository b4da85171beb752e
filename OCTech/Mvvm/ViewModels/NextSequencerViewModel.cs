using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Interfaces;

namespace OCTech.Mvvm.ViewModels;

/// <summary>A step of a wizard: Next takes the step's choice and tells which step follows, Skip goes on without it.</summary>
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

    protected virtual NextSequencerViewModel? OnSkip() => OnNext();

    void Go(Func<NextSequencerViewModel?> step)
    {
        try
        {
            var next = step();
            Error = null;
            Next?.Invoke(this, next);
        }
        catch (InvalidOperationException exception)
        {
            Error = exception.Message;
        }
    }
}

/// <summary>A view model whose page follows its lifecycle and previews a simulated value.</summary>
public interface ICanSimulationNextSequencerViewModel : ILifecycleResponder
{
}

/// <summary>A settings model that tells when a row was edited and saves its edits.</summary>
public interface INotifyModelChanged
{
    event EventHandler? NotifyModelChanged;

    Task SaveChanges();
}

/// <summary>A row of a list, that knows the view showing it.</summary>
public class ListViewRowViewModel : ObservableObject
{
    public object? RowControl { get; set; }

    public object? GetRowControl() => RowControl;
}
