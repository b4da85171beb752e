/*
 * A launcher entry holding a title, an icon, a command and a target page type, plus the view that
 * shows it.
 */
using System.Windows.Input;

namespace OCTech.AppCore.Primitives;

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

public sealed class LauncherPageItemView : ContentView
{
    public LauncherPageItemView()
    {
        var icon = new Image { HeightRequest = 48 };
        // Icon and Title bind by property name to the binding context, so the context must expose
        // them, as LauncherPageItem does.
        icon.SetBinding(Image.SourceProperty, nameof(LauncherPageItem.Icon));
        var title = new Label { HorizontalTextAlignment = TextAlignment.Center };
        title.SetBinding(Label.TextProperty, nameof(LauncherPageItem.Title));
        Content = new VerticalStackLayout { Children = { icon, title } };
    }

    /// <summary>
    /// Casts the binding context, so a context of another type throws InvalidCastException.
    /// </summary>
    public LauncherPageItem LauncherPageItem => (LauncherPageItem)BindingContext!;
}

public enum AppPageItem
{
    AllPages,
}

public enum PageTabDisplayMode
{
    None,
    Portrait,
    Landscape,
    Both,
}
