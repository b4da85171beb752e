/*
 * Turns a page closing into an awaitable task. WhenClosed completes when a page leaves its stack,
 * but not when another page is pushed over it. RunAwaiterOnClosedEvent pushes a page and waits for
 * whichever comes first: its view model's Closed event or the page leaving. It pops the page
 * itself when Closed comes first. The page is found through RouteTable.OpenPages by its binding
 * context.
 */
using OCTech.Mvvm.ViewModels;

namespace OBDFusion.Services;

/// <summary>
/// Awaiters that finish when a page closes, so that whoever showed it reads the user's result.
/// A page closes when it leaves its navigation or modal stack: the user goes back, or its view model raises Closed, which closes it.
/// </summary>
internal static class TaskCompletionSourceHelper
{
    public static async Task RunAwaiterOnPageAppearing(INavigation navigation, Page page)
    {
        // The watch is started before the push so that a close during the push is not missed.
        var closed = WhenClosed(page);
        await navigation.PushAsync(page);
        await closed;
    }

    public static Task<bool> RunAwaiterOnClosedEvent<TArgs>(IClosable<TArgs> viewModel, Task push)
        where TArgs : ClosedEventArgs => RunAwaiterOnClosedEvent(viewModel, push, null);

    public static Task<bool> RunAwaiterOnPageAppearing<TArgs>(IClosable<TArgs> viewModel, Task push, TArgs defaultArgs, Action<TArgs> callback)
        where TArgs : ClosedEventArgs => RunAwaiterOnClosedEvent(viewModel, push, defaultArgs, callback);

    public static async Task<bool> RunAwaiterOnClosedEvent<TArgs>(IClosable<TArgs> viewModel, Task push, TArgs? defaultArgs, Action<TArgs>? callback = null)
        where TArgs : ClosedEventArgs
    {
        // Continuations run asynchronously, so the awaiting code does not run inside the Closed
        // handler.
        var result = new TaskCompletionSource<TArgs?>(TaskCreationOptions.RunContinuationsAsynchronously);
        void OnClosed(object? sender, TArgs e)
        {
            // Only the first result counts. The page is popped only by that first Closed event, so
            // a repeated event does not pop a second page.
            if (result.TrySetResult(e) && FindPage(viewModel) is { } page)
            {
                _ = Close(page);
            }
        }

        viewModel.Closed += OnClosed;
        try
        {
            await push;
            if (FindPage(viewModel) is { } page)
            {
                // Going back without Closed also ends the wait. When the page is not found in the
                // open stacks, there is no wait at all.
                await Task.WhenAny(result.Task, WhenClosed(page));
            }

            // This has no effect when Closed already gave a result. Otherwise the default
            // arguments become the result, and a null default makes the method return false.
            result.TrySetResult(defaultArgs);
            var args = await result.Task;
            if (args != null)
            {
                callback?.Invoke(args);
            }

            return args?.DialogResult == true;
        }
        finally
        {
            // The handler is always removed, even when the push throws.
            viewModel.Closed -= OnClosed;
        }
    }

    public static async Task<T> RunAwaiterOnPopped<T>(object viewModel, INavigation navigation, T result)
    {
        // When no page in this stack has the view model as its binding context, the given result
        // is returned at once.
        if (navigation.NavigationStack.LastOrDefault(p => p.BindingContext == viewModel) is { } page)
        {
            await WhenClosed(page);
        }

        return result;
    }

    public static Task WhenClosed(Page page)
    {
        var closed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        void OnNavigatedFrom(object? sender, NavigatedFromEventArgs e)
        {
            // A Push means another page now covers this one, which stays open. Any other
            // navigation type counts as a close. A page that never navigates away leaves the task
            // incomplete.
            if (e.NavigationType != NavigationType.Push)
            {
                page.NavigatedFrom -= OnNavigatedFrom;
                closed.TrySetResult();
            }
        }

        page.NavigatedFrom += OnNavigatedFrom;
        return closed.Task;
    }

    /// <summary>
    /// When the page is not the top modal page, PopAsync pops whatever page is on top of its
    /// navigation stack.
    /// </summary>
    static Task Close(Page page) => page.Navigation.ModalStack.LastOrDefault() == page ? page.Navigation.PopModalAsync() : page.Navigation.PopAsync();

    static Page? FindPage(object viewModel) => RouteTable.OpenPages().LastOrDefault(p => p.BindingContext == viewModel);
}
