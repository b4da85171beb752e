namespace OCTech.AppCore.Controls;

/// <summary>
/// A collection view that shows its items in groups.
/// </summary>
public class GroupedCollectionView : CollectionView
{
    /// <summary>Gets or sets a value indicating whether the items show in their groups.</summary>
    public bool IsGroupingEnabled { get => IsGrouped; set => IsGrouped = value; }
}

/// <summary>
/// A web view of an address or of HTML, with a close button that closes the modal page it is on.
/// </summary>
public class OCWebView : ContentView
{
    readonly WebView webView = new();
    readonly Button closeButton = new() { Text = "Close", IsVisible = false };

    /// <summary>
    /// Initializes a new instance of the <see cref="OCWebView"/> class.
    /// </summary>
    public OCWebView()
    {
        closeButton.Clicked += async (_, _) => await Navigation.PopModalAsync();
        Content = new VerticalStackLayout { Children = { closeButton, webView } };
    }

    /// <summary>Sets the address shown.</summary>
    public string Url { set => webView.Source = value; }

    /// <summary>Sets the HTML shown.</summary>
    public string Html { set => webView.Source = new HtmlWebViewSource { Html = value }; }

    /// <summary>Sets a value indicating whether the close button shows.</summary>
    public bool ShowCloseButton { set => closeButton.IsVisible = value; }
}
