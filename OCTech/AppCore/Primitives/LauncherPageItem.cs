using System.Windows.Input;

namespace OCTech.AppCore.Primitives;

/// <summary>An entry of the main menu: its title and icon, the page it opens, and the command that opens it.</summary>
public sealed class LauncherPageItem
{
    readonly Type pageType;

    public LauncherPageItem(string title, string icon, Type pageType, ICommand command)
    {
        Title = title;
        Icon = icon;
        this.pageType = pageType;
        Command = command;
    }

    public string Title { get; }

    public string Icon { get; }

    public ICommand Command { get; }

    public Type GetLauncherPage() => pageType;

    public override string ToString() => Title;
}

/// <summary>The tile of a main-menu entry, whose binding context is the entry: its icon and title.</summary>
public sealed class LauncherPageItemView : ContentView
{
    public LauncherPageItemView()
    {
        var icon = new Image { HeightRequest = 48 };
        icon.SetBinding(Image.SourceProperty, nameof(LauncherPageItem.Icon));
        var title = new Label { HorizontalTextAlignment = TextAlignment.Center };
        title.SetBinding(Label.TextProperty, nameof(LauncherPageItem.Title));
        Content = new VerticalStackLayout { Children = { icon, title } };
    }

    public LauncherPageItem LauncherPageItem => (LauncherPageItem)BindingContext!;
}

/// <summary>The pages whose tabs can be shown.</summary>
public enum AppPageItem
{
    AllPages,
}

/// <summary>Where a page shows its tabs.</summary>
public enum PageTabDisplayMode
{
    None,
    Portrait,
    Landscape,
    Both,
}
