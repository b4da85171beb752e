/*
 * Two view wrappers. One is a CollectionView that exposes IsGrouped as IsGroupingEnabled. The
 * other is a web view with a close button above it, hidden until ShowCloseButton is set, that pops
 * the current modal page when clicked. Url and Html are write-only and replace the page source.
 */
namespace OCTech.AppCore.Controls;

public class GroupedCollectionView : CollectionView
{
    public bool IsGroupingEnabled { get => IsGrouped; set => IsGrouped = value; }
}

public class OCWebView : ContentView
{
    readonly WebView webView = new();
    readonly Button closeButton = new() { Text = "Close", IsVisible = false };

    public OCWebView()
    {
        closeButton.Clicked += async (_, _) => await Navigation.PopModalAsync();
        Content = new VerticalStackLayout { Children = { closeButton, webView } };
    }

    public string Url { set => webView.Source = value; }

    public string Html { set => webView.Source = new HtmlWebViewSource { Html = value }; }

    public bool ShowCloseButton { set => closeButton.IsVisible = value; }
}
