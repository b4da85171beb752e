using System.Windows.Input;

namespace OCTech.AppCore.Primitives;

/// <summary>
/// An entry of the main menu: its title and icon, the page it opens, and the command that opens it.
/// </summary>
public sealed class LauncherPageItem
{
    readonly Type pageType;

    /// <summary>
    /// Initializes a new instance of the <see cref="LauncherPageItem"/> class.
    /// </summary>
    public LauncherPageItem(string title, string icon, Type pageType, ICommand command)
    {
        Title = title;
        Icon = icon;
        this.pageType = pageType;
        Command = command;
    }

    /// <summary>Gets the title shown on the menu.</summary>
    public string Title { get; }

    /// <summary>Gets the icon file.</summary>
    public string Icon { get; }

    /// <summary>Gets the command that opens the page; its parameter is this item.</summary>
    public ICommand Command { get; }

    /// <summary>Gets the type of the page this entry opens.</summary>
    public Type GetLauncherPage() => pageType;

    /// <inheritdoc />
    public override string ToString() => Title;
}

/// <summary>
/// The tile of a main-menu entry, whose binding context is the entry: its icon and title.
/// </summary>
public sealed class LauncherPageItemView : ContentView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LauncherPageItemView"/> class.
    /// </summary>
    public LauncherPageItemView()
    {
        var icon = new Image { HeightRequest = 48 };
        icon.SetBinding(Image.SourceProperty, nameof(LauncherPageItem.Icon));
        var title = new Label { HorizontalTextAlignment = TextAlignment.Center };
        title.SetBinding(Label.TextProperty, nameof(LauncherPageItem.Title));
        Content = new VerticalStackLayout { Children = { icon, title } };
    }

    /// <summary>Gets the entry this tile shows.</summary>
    public LauncherPageItem LauncherPageItem => (LauncherPageItem)BindingContext!;
}

/// <summary>
/// The pages whose tabs can be shown.
/// </summary>
public enum AppPageItem
{
    AllPages,
}

/// <summary>
/// Where a page shows its tabs.
/// </summary>
public enum PageTabDisplayMode
{
    None,
    Portrait,
    Landscape,
    Both,
}
