using System.Runtime.CompilerServices;
using OCTech.AppCore.Services;

namespace OBDFusion.Services;

/// <summary>
/// IPageAppearingAwaiter implementation for OBDFusion.
/// Made on the page the user is on, it completes when that page appears again: the page of the route opened over it has closed.
/// </summary>
sealed class PageAppearingAwaiter : IPageAppearingAwaiter
{
    readonly TaskCompletionSource tcs = new();

    /// <summary>
    /// Watches whichever page is current at construction, so it must be created before navigating
    /// away.
    /// </summary>
    public PageAppearingAwaiter()
        : this(RouteTable.CurrentPage()!)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal PageAppearingAwaiter(Page page)
    {
        page.Appearing += OnAppearing;
    }

    /// <summary>
    /// The route is not used. The task completes on the page's next Appearing.
    /// </summary>
    public Task AwaitPageAppearingAsync(string route) => tcs.Task;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnAppearing(object? sender, EventArgs e)
    {
        ((Page)sender!).Appearing -= OnAppearing;
        // The handler is removed before this line, so SetResult runs only once.
        tcs.SetResult();
    }
}
