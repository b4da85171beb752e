/*
 * Wraps task-returning delegates in CommunityToolkit.Mvvm async relay commands; the second
 * overload receives the command parameter as object?.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace OCTech.AppCore.Handlers;

public static class AsyncCommand
{
    public static ICommand Create(Func<Task> execute) => new AsyncRelayCommand(execute);

    public static ICommand Create(Func<object?, Task> execute) => new AsyncRelayCommand<object?>(execute);
}
