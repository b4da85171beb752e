using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace OCTech.AppCore.Handlers;

/// <summary>
/// Makes commands that run asynchronous work.
/// </summary>
public static class AsyncCommand
{
    /// <summary>Makes a command from asynchronous work.</summary>
    public static ICommand Create(Func<Task> execute) => new AsyncRelayCommand(execute);

    /// <summary>Makes a command from asynchronous work that takes the command's parameter.</summary>
    public static ICommand Create(Func<object?, Task> execute) => new AsyncRelayCommand<object?>(execute);
}
