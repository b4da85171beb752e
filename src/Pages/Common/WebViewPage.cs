/*
 * Page that hosts an OCWebView, loaded from a URL or, through the second constructor, from raw
 * HTML. It resolves IDialogService from the current platform application's services. When the page
 * is navigated away from, it calls NotifyClosed on the optional INotifyClosed it was given.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Controls;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Performance", "CA1812:Avoid uninstantiated internal classes", Justification = "Instantiated in DI.")]
public sealed partial class WebViewPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public WebViewPage(
        string url,
        string title,
        bool showCloseButton,
        IErrorService errorService,
        INotifyClosed? notifyClosed = null)
    {
        _errorService = errorService;
        _uri = url;
        var dialogService = IPlatformApplication.Current?.Services.GetService<IDialogService>();
        // Throws ArgumentNullException when there is no current platform application or no
        // registered IDialogService.
        ArgumentNullException.ThrowIfNull(dialogService);
        _dialogService = dialogService;
        _notifyClosed = notifyClosed;

        Title = title;

        Content = new OCWebView
        {
            Url = url,
            ShowCloseButton = showCloseButton
        };
    }

    /// <summary>
    /// Builds the view with an empty URL, an empty title and no close button, then sets the HTML.
    /// The completion source is passed on as the INotifyClosed.
    /// </summary>
    public WebViewPage(string html, IErrorService errorService, ClosedCompletionSource? closedCompletionSource)
        : this(string.Empty, string.Empty, false, errorService, closedCompletionSource)
    {
        ((OCWebView)Content).Html = html;
    }

    private readonly IErrorService _errorService;
    private readonly string _uri;
    private readonly IDialogService _dialogService;
    private readonly INotifyClosed? _notifyClosed;

    /// <summary>Gets or sets a value indicating whether the page adds the tap script to the HTML.</summary>
    public bool InjectEnkoTapScript { get; set; }

    /// <summary>Shows the close button, once the page is shown modally.</summary>
    public void OnModalAppearing() => ((OCWebView)Content).ShowCloseButton = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnNavigatedFrom(NavigatedFromEventArgs e)
    {
        base.OnNavigatedFrom(e);

        // OnNavigatedFrom fires on every navigation away from this page, including when another
        // page is pushed on top, so NotifyClosed can be called more than once.
        _notifyClosed?.NotifyClosed();
    }
}
