using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace OCTech.AppCore.Handlers;

/// <summary>Makes commands that run asynchronous work.</summary>
public static class AsyncCommand
{
    public static ICommand Create(Func<Task> execute) => new AsyncRelayCommand(execute);

    public static ICommand Create(Func<object?, Task> execute) => new AsyncRelayCommand<object?>(execute);
}
