// Stand-in for Microsoft.Maui.Controls pages, navigation, windows and the application: the stacks, Appearing and Disappearing, and the platform alerts.
using System.Collections.ObjectModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public interface INavigation
{
    IReadOnlyList<Page> ModalStack { get; }
    IReadOnlyList<Page> NavigationStack { get; }
    void InsertPageBefore(Page page, Page before);
    Task<Page?> PopAsync();
    Task<Page?> PopAsync(bool animated);
    Task<Page?> PopModalAsync();
    Task<Page?> PopModalAsync(bool animated);
    Task PopToRootAsync();
    Task PopToRootAsync(bool animated);
    Task PushAsync(Page page);
    Task PushAsync(Page page, bool animated);
    Task PushModalAsync(Page page);
    Task PushModalAsync(Page page, bool animated);
    void RemovePage(Page page);
}

sealed class NavigationProxy(NavigableElement owner) : INavigation
{
    internal static INavigation For(NavigableElement element) => new NavigationProxy(element);

    NavigationPage? NavigationPage
    {
        get
        {
            for (Element? element = owner; element != null; element = element.Parent)
            {
                if (element is NavigationPage navigationPage)
                {
                    return navigationPage;
                }
            }

            return null;
        }
    }

    Window? Window => (owner as Page)?.Window ?? Application.Current?.Windows.FirstOrDefault();

    public IReadOnlyList<Page> ModalStack => Window?.ModalStack ?? [];

    public IReadOnlyList<Page> NavigationStack => NavigationPage?.Stack ?? (owner is Page page ? [page] : []);

    NavigationPage RequireNavigationPage() => NavigationPage ??
        throw new InvalidOperationException("PushAsync is not supported globally on iOS, please use a NavigationPage.");

    public void InsertPageBefore(Page page, Page before) => RequireNavigationPage().InsertPageBefore(page, before);

    public Task<Page?> PopAsync() => PopAsync(true);

    public Task<Page?> PopAsync(bool animated) => NavigationPage?.PopAsync(animated) ?? Task.FromResult<Page?>(null);

    public Task<Page?> PopModalAsync() => PopModalAsync(true);

    /// <summary>
    /// With an empty modal stack this stub resolves to null, unlike MAUI, which throws an
    /// InvalidOperationException saying the modal stack is currently empty.
    /// </summary>
    public Task<Page?> PopModalAsync(bool animated) => Task.FromResult(Window?.PopModal());

    public Task PopToRootAsync() => PopToRootAsync(true);

    public Task PopToRootAsync(bool animated) => NavigationPage?.PopToRootAsync(animated) ?? Task.CompletedTask;

    public Task PushAsync(Page page) => PushAsync(page, true);

    public Task PushAsync(Page page, bool animated) => RequireNavigationPage().PushAsync(page, animated);

    public Task PushModalAsync(Page page) => PushModalAsync(page, true);

    public Task PushModalAsync(Page page, bool animated)
    {
        (Window ?? throw new InvalidOperationException("No window to present the page in.")).PushModal(page);
        return Task.CompletedTask;
    }

    public void RemovePage(Page page) => RequireNavigationPage().RemovePage(page);
}

public enum NavigationType { Push, Pop, PopToRoot, Insert, Remove, Replace }

public sealed class NavigatedToEventArgs(Page? previousPage, NavigationType navigationType = NavigationType.Push) : EventArgs
{
    public NavigationType NavigationType { get; } = navigationType;
}

public sealed class NavigatedFromEventArgs(Page? destinationPage, NavigationType navigationType) : EventArgs
{
    public NavigationType NavigationType { get; } = navigationType;
}

public sealed class NavigatingFromEventArgs : EventArgs
{
}

public sealed class NavigationEventArgs(Page page) : EventArgs
{
    public Page Page { get; } = page;
}

public sealed class ModalPushedEventArgs(Page modal) : EventArgs
{
    public Page Modal { get; } = modal;
}

public sealed class ModalPoppedEventArgs(Page modal) : EventArgs
{
    public Page Modal { get; } = modal;
}

public sealed class AlertRequest
{
    readonly TaskCompletionSource<string?> completion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    internal AlertRequest(string? title, string? message, string?[] buttons, string? cancel, bool isPrompt, string? initialValue = null)
    {
        Title = title;
        Message = message;
        Buttons = buttons.Where(b => b != null).Cast<string>().ToArray();
        Cancel = cancel;
        IsPrompt = isPrompt;
        Text = initialValue ?? string.Empty;
    }

    public string? Title { get; }
    public string? Message { get; }
    public IReadOnlyList<string> Buttons { get; }
    public string? Cancel { get; }
    public bool IsPrompt { get; }
    public string Text { get; set; }
    public Task<string?> Task => completion.Task;

    public void Answer(string? button)
    {
        Application.Current?.Windows.FirstOrDefault()?.RemoveAlert(this);
        completion.TrySetResult(IsPrompt ? (button == Cancel || button == null ? null : Text) : button);
    }
}

public class Page : VisualElement, ILayout
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
    public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), Thickness.Zero);

    bool appeared;

    public Page()
    {
        var items = new ObservableCollection<ToolbarItem>();
        items.CollectionChanged += (_, e) =>
        {
            foreach (ToolbarItem item in e.NewItems ?? Array.Empty<ToolbarItem>())
            {
                item.Parent = this;
            }
        };
        ToolbarItems = items;
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        foreach (var item in ToolbarItems)
        {
            SetInheritedBindingContext(item, BindingContext);
        }
    }

    public event EventHandler? Appearing;
    public event EventHandler? Disappearing;
    public event EventHandler<NavigatedToEventArgs>? NavigatedTo;
    public event EventHandler<NavigatedFromEventArgs>? NavigatedFrom;
    public event EventHandler<NavigatingFromEventArgs>? NavigatingFrom;
    public event EventHandler? LayoutChanged;

    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public ImageSource? IconImageSource { get => (ImageSource?)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
    /// <summary>
    /// IsBusy is a plain property in this stub, with no bindable property behind it and no busy
    /// indicator shown. In MAUI it is backed by IsBusyProperty, so it can be bound and raises
    /// property change notifications.
    /// </summary>
    public bool IsBusy { get; set; } = false;
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
    public ImageSource? BackgroundImageSource { get; set; }
    public IList<ToolbarItem> ToolbarItems { get; }
    public bool HasAppeared => appeared;

    public Window? Window
    {
        get
        {
            for (Element? element = this; element != null; element = element.Parent)
            {
                if (element is Page { WindowOwner: { } window })
                {
                    return window;
                }
            }

            return null;
        }
    }

    internal Window? WindowOwner { get; set; }

    internal virtual IEnumerable<Page> ShownChildren => [];

    public virtual void SendAppearing()
    {
        if (appeared)
        {
            return;
        }

        appeared = true;
        if (Window is { } window)
        {
            Layout(new Rect(0, 0, window.Width, window.Height));
        }

        SendLoaded();
        OnAppearing();
        Appearing?.Invoke(this, EventArgs.Empty);
        Application.Current?.SendPageAppearing(this);
        foreach (var child in ShownChildren.ToArray())
        {
            child.SendAppearing();
        }
    }

    public virtual void SendDisappearing()
    {
        if (!appeared)
        {
            return;
        }

        appeared = false;
        foreach (var child in ShownChildren.ToArray())
        {
            child.SendDisappearing();
        }

        OnDisappearing();
        Disappearing?.Invoke(this, EventArgs.Empty);
        Application.Current?.SendPageDisappearing(this);
    }

    internal void SendNavigatedTo(NavigatedToEventArgs args)
    {
        OnNavigatedTo(args);
        NavigatedTo?.Invoke(this, args);
    }

    internal void SendNavigatedFrom(NavigatedFromEventArgs args)
    {
        NavigatingFrom?.Invoke(this, new NavigatingFromEventArgs());
        OnNavigatingFrom(new NavigatingFromEventArgs());
        OnNavigatedFrom(args);
        NavigatedFrom?.Invoke(this, args);
    }

    protected virtual void OnAppearing()
    {
    }

    protected virtual void OnDisappearing()
    {
    }

    protected virtual void OnNavigatedTo(NavigatedToEventArgs args)
    {
    }

    protected virtual void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
    }

    protected virtual void OnNavigatingFrom(NavigatingFromEventArgs args)
    {
    }

    protected virtual bool OnBackButtonPressed() => false;

    public bool SendBackButtonPressed() => OnBackButtonPressed();

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        LayoutChanged?.Invoke(this, EventArgs.Empty);
    }

    public void ForceLayout()
    {
    }

    public Task DisplayAlert(string? title, string? message, string cancel) => DisplayAlertAsync(title, message, cancel);

    public Task<bool> DisplayAlert(string? title, string? message, string? accept, string cancel) => DisplayAlertAsync(title, message, accept, cancel);

    /// <summary>
    /// The flowDirection argument is dropped here and the alert is built without it, unlike MAUI,
    /// which passes the direction on to the platform alert.
    /// </summary>
    public Task<bool> DisplayAlert(string? title, string? message, string? accept, string cancel, FlowDirection flowDirection) => DisplayAlertAsync(title, message, accept, cancel);

    public Task DisplayAlertAsync(string? title, string? message, string cancel) => ShowAlert(new AlertRequest(title, message, [cancel], cancel, false));

    public async Task<bool> DisplayAlertAsync(string? title, string? message, string? accept, string cancel)
    {
        var answer = await ShowAlert(new AlertRequest(title, message, [accept, cancel], cancel, false));
        return accept != null && answer == accept;
    }

    public Task<string?> DisplayActionSheet(string? title, string? cancel, string? destruction, params string[] buttons) =>
        DisplayActionSheetAsync(title, cancel, destruction, buttons);

    /// <summary>
    /// As with the alert overload, flowDirection is ignored in this stub, while MAUI hands it to
    /// the shown action sheet.
    /// </summary>
    public Task<string?> DisplayActionSheet(string? title, string? cancel, string? destruction, FlowDirection flowDirection, params string[] buttons) =>
        DisplayActionSheetAsync(title, cancel, destruction, buttons);

    public Task<string?> DisplayActionSheetAsync(string? title, string? cancel, string? destruction, params string[] buttons) =>
        ShowAlert(new AlertRequest(title, null, [destruction, .. buttons, cancel], cancel, false));

    /// <summary>
    /// The placeholder, maxLength and keyboard arguments are ignored in this stub; only the title,
    /// message, buttons and initial value reach the request. MAUI passes all of them to the
    /// platform prompt.
    /// </summary>
    public Task<string?> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string? placeholder = null,
        int maxLength = -1, Keyboard? keyboard = null, string initialValue = "") =>
        ShowAlert(new AlertRequest(title, message, [accept, cancel], cancel, true, initialValue));

    Task<string?> ShowAlert(AlertRequest request)
    {
        var window = Window ?? Application.Current?.Windows.FirstOrDefault() ?? throw new InvalidOperationException("No window to show the alert in.");
        window.AddAlert(request);
        return request.Task;
    }

    public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, Page>(this);
}

public interface ILayout
{
}

[ContentProperty(nameof(Content))]
public class ContentPage : TemplatedPage
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
        propertyChanged: (b, o, n) =>
        {
            var page = (ContentPage)b;
            if (o is Element old)
            {
                page.RemoveLogicalChild(old);
            }

            if (n is Element child)
            {
                page.AddLogicalChild(child);
            }
        });

    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
}

public class TemplatedPage : Page
{
    public static readonly BindableProperty ControlTemplateProperty = BindableProperty.Create(nameof(ControlTemplate), typeof(ControlTemplate), typeof(TemplatedPage));

    public ControlTemplate? ControlTemplate { get => (ControlTemplate?)GetValue(ControlTemplateProperty); set => SetValue(ControlTemplateProperty, value); }
}

public class NavigationPage : Page, IPageContainer<Page>
{
    public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
    public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
    public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
    public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage), null);
    public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage));

    readonly List<Page> stack = new();

    public NavigationPage()
    {
    }

    public NavigationPage(Page root) => Push(root);

    public event EventHandler<NavigationEventArgs>? Pushed;
    public event EventHandler<NavigationEventArgs>? Popped;
    public event EventHandler<NavigationEventArgs>? PoppedToRoot;

    public Color? BarBackgroundColor { get => (Color?)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
    public Page? CurrentPage => stack.LastOrDefault();
    public Page? RootPage => stack.FirstOrDefault();
    internal IReadOnlyList<Page> Stack => stack;

    internal override IEnumerable<Page> ShownChildren => CurrentPage is { } page ? [page] : [];

    protected internal override IEnumerable<Element> VisibleChildren => ShownChildren;

    public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

    public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty)!;

    public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);

    public static void SetBackButtonTitle(BindableObject page, string? value) => page.SetValue(BackButtonTitleProperty, value);

    public static void SetTitleView(BindableObject bindable, View? value) => bindable.SetValue(TitleViewProperty, value);

    void Push(Page page)
    {
        stack.Add(page);
        AddLogicalChild(page);
    }

    public Task PushAsync(Page page) => PushAsync(page, true);

    /// <summary>
    /// The animated flag is ignored in this stub, so each push, pop and pop-to-root takes effect at
    /// once with no transition, unlike MAUI, which animates the page change when the flag is true.
    /// </summary>
    public Task PushAsync(Page page, bool animated)
    {
        if (stack.Contains(page))
        {
            throw new InvalidOperationException("Page must not already have a parent.");
        }

        var previous = CurrentPage;
        previous?.SendNavigatedFrom(new NavigatedFromEventArgs(page, NavigationType.Push));
        Push(page);
        if (HasAppeared)
        {
            previous?.SendDisappearing();
            page.SendAppearing();
        }

        page.SendNavigatedTo(new NavigatedToEventArgs(previous));
        Pushed?.Invoke(this, new NavigationEventArgs(page));
        return Task.CompletedTask;
    }

    public Task<Page?> PopAsync() => PopAsync(true);

    public Task<Page?> PopAsync(bool animated)
    {
        if (stack.Count <= 1)
        {
            return Task.FromResult<Page?>(null);
        }

        var page = stack[^1];
        stack.RemoveAt(stack.Count - 1);
        var current = CurrentPage;
        page.SendNavigatedFrom(new NavigatedFromEventArgs(current, NavigationType.Pop));
        if (HasAppeared)
        {
            page.SendDisappearing();
        }

        RemoveLogicalChild(page);
        page.SendUnloaded();
        if (HasAppeared)
        {
            current?.SendAppearing();
        }

        current?.SendNavigatedTo(new NavigatedToEventArgs(page, NavigationType.Pop));
        Popped?.Invoke(this, new NavigationEventArgs(page));
        return Task.FromResult<Page?>(page);
    }

    public async Task PopToRootAsync(bool animated = true)
    {
        while (stack.Count > 1)
        {
            await PopAsync(animated);
        }

        if (RootPage != null)
        {
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(RootPage));
        }
    }

    /// <summary>
    /// If before is not on the stack, IndexOf gives -1 and List.Insert throws
    /// ArgumentOutOfRangeException here, while MAUI throws an ArgumentException saying before must
    /// be a child of the NavigationPage.
    /// </summary>
    public void InsertPageBefore(Page page, Page before)
    {
        stack.Insert(stack.IndexOf(before), page);
        AddLogicalChild(page);
    }

    public void RemovePage(Page page)
    {
        if (page == CurrentPage)
        {
            _ = PopAsync();
            return;
        }

        stack.Remove(page);
        RemoveLogicalChild(page);
    }
}

public interface IPageContainer<out T> where T : Page
{
    T? CurrentPage { get; }
}

public interface IQueryAttributable
{
    void ApplyQueryAttributes(IDictionary<string, object> query);
}

public enum FlyoutLayoutBehavior { Default, SplitOnLandscape, Split, Popover, SplitOnPortrait }

public class FlyoutPage : Page
{
    public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(FlyoutPage), false, BindingMode.TwoWay,
        propertyChanged: (b, _, _) => ((FlyoutPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));

    Page? flyout;
    Page? detail;

    public event EventHandler? IsPresentedChanged;

    public bool IsPresented { get => (bool)GetValue(IsPresentedProperty)!; set => SetValue(IsPresentedProperty, value); }
    public bool IsGestureEnabled { get; set; } = true;
    public FlyoutLayoutBehavior FlyoutLayoutBehavior { get; set; } = FlyoutLayoutBehavior.Default;

    public Page Flyout
    {
        get => flyout!;
        set => Replace(ref flyout, value);
    }

    public Page Detail
    {
        get => detail!;
        set => Replace(ref detail, value);
    }

    void Replace(ref Page? slot, Page value)
    {
        if (slot == value)
        {
            return;
        }

        if (slot != null)
        {
            if (HasAppeared)
            {
                slot.SendDisappearing();
            }

            RemoveLogicalChild(slot);
        }

        slot = value;
        AddLogicalChild(value);
        OnPropertyChanged(ReferenceEquals(value, flyout) ? nameof(Flyout) : nameof(Detail));
        if (HasAppeared)
        {
            value.SendAppearing();
        }
    }

    internal override IEnumerable<Page> ShownChildren => new[] { flyout, detail }.Where(p => p != null)!;

    protected internal override IEnumerable<Element> VisibleChildren => IsPresented ? ShownChildren : detail != null ? [detail] : [];
}

[ContentProperty(nameof(Children))]
public abstract class MultiPage<T> : Page, IPageContainer<T> where T : Page
{
    readonly ObservableCollection<T> children = new();
    T? currentPage;

    protected MultiPage()
    {
        children.CollectionChanged += (_, e) =>
        {
            foreach (T page in e.OldItems ?? Array.Empty<T>())
            {
                RemoveLogicalChild(page);
            }

            foreach (T page in e.NewItems ?? Array.Empty<T>())
            {
                AddLogicalChild(page);
            }

            if (currentPage == null || !children.Contains(currentPage))
            {
                CurrentPage = children.FirstOrDefault();
            }
        };
    }

    public event EventHandler? CurrentPageChanged;

    public IList<T> Children => children;

    public T? CurrentPage
    {
        get => currentPage;
        set
        {
            if (ReferenceEquals(currentPage, value))
            {
                return;
            }

            var previous = currentPage;
            if (HasAppeared)
            {
                previous?.SendDisappearing();
            }

            currentPage = value;
            OnPropertyChanged();
            OnCurrentPageChanged();
            CurrentPageChanged?.Invoke(this, EventArgs.Empty);
            if (HasAppeared)
            {
                value?.SendAppearing();
            }
        }
    }

    public object? SelectedItem
    {
        get => currentPage;
        set => CurrentPage = value as T;
    }

    protected virtual void OnCurrentPageChanged()
    {
    }

    internal override IEnumerable<Page> ShownChildren => currentPage != null ? [currentPage] : [];

    protected internal override IEnumerable<Element> VisibleChildren => ShownChildren;
}

public class TabbedPage : MultiPage<Page>
{
    public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage));

    public Color? BarBackgroundColor { get => (Color?)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }

    public new IPlatformElementConfiguration<T, TabbedPage> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, TabbedPage>(this);
}

public class Shell : Page
{
    public static Shell? Current => Application.Current?.Windows.FirstOrDefault()?.Page as Shell;

    /// <summary>
    /// This stub always answers null, unlike MAUI, where Shell.CurrentPage gives the page the shell
    /// is showing.
    /// </summary>
    public Page? CurrentPage => null;
}

public class Window : NavigableElement
{
    public static readonly BindableProperty PageProperty = BindableProperty.Create(nameof(Page), typeof(Page), typeof(Window),
        propertyChanged: (b, o, n) => ((Window)b).OnPageChanged((Page?)o, (Page?)n));
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Window));

    readonly List<Page> modalStack = new();
    readonly List<AlertRequest> alerts = new();

    public Window()
    {
    }

    public Window(Page page) => Page = page;

    public event EventHandler? Created;
    public event EventHandler? Activated;
    public event EventHandler? Stopped;
    public event EventHandler? Destroying;
    public event EventHandler<ModalPushedEventArgs>? ModalPushed;
    public event EventHandler<ModalPoppedEventArgs>? ModalPopped;
    public event EventHandler? SizeChanged;

    public Page? Page { get => (Page?)GetValue(PageProperty); set => SetValue(PageProperty, value); }
    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    /// <summary>
    /// The window starts at a fixed 390 by 844 size and changes only through Resize. In MAUI the
    /// size comes from the platform window.
    /// </summary>
    public double Width { get; private set; } = 390;
    public double Height { get; private set; } = 844;
    public double X { get; set; }
    public double Y { get; set; }
    public IReadOnlyList<Page> ModalStack => modalStack;
    public IReadOnlyList<AlertRequest> Alerts => alerts;
    public bool IsActivated { get; private set; }

    public Page? TopPage => modalStack.LastOrDefault() ?? Page;

    void OnPageChanged(Page? old, Page? page)
    {
        if (old != null)
        {
            old.SendDisappearing();
            old.WindowOwner = null;
            RemoveLogicalChild(old);
        }

        if (page != null)
        {
            page.WindowOwner = this;
            AddLogicalChild(page);
            if (IsActivated && modalStack.Count == 0)
            {
                page.SendAppearing();
            }
        }
    }

    public void SendCreatedAndActivated()
    {
        Created?.Invoke(this, EventArgs.Empty);
        OnCreated();
        IsActivated = true;
        Activated?.Invoke(this, EventArgs.Empty);
        OnActivated();
        TopPage?.SendAppearing();
    }

    public void Resize(double width, double height)
    {
        Width = width;
        Height = height;
        SizeChanged?.Invoke(this, EventArgs.Empty);
        foreach (var page in new[] { Page }.Concat(modalStack).OfType<Page>())
        {
            page.Layout(new Rect(0, 0, width, height));
        }
    }

    public void SendDestroying()
    {
        Destroying?.Invoke(this, EventArgs.Empty);
        OnDestroying();
        foreach (var alert in alerts.ToList())
        {
            alert.Answer(alert.Cancel);
        }
    }

    protected virtual void OnCreated()
    {
    }

    protected virtual void OnActivated()
    {
    }

    protected virtual void OnStopped()
    {
    }

    protected virtual void OnResumed()
    {
    }

    protected virtual void OnDestroying()
    {
    }

    internal void PushModal(Page page)
    {
        var previous = TopPage;
        Application.Current?.SendModalPushing(page);
        modalStack.Add(page);
        page.WindowOwner = this;
        AddLogicalChild(page);
        previous?.SendDisappearing();
        page.SendAppearing();
        ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));
        Application.Current?.SendModalPushed(page);
    }

    internal Page? PopModal(Page? target = null)
    {
        var index = target == null ? modalStack.Count - 1 : modalStack.IndexOf(target);
        if (index < 0)
        {
            return null;
        }

        var page = modalStack[index];
        // Setting Cancel on the popping event args does not stop the pop in this stub, because the
        // page is removed straight after the event. MAUI aborts the pop when a handler sets
        // Cancel.
        Application.Current?.SendModalPopping(page);
        modalStack.RemoveAt(index);
        page.SendNavigatedFrom(new NavigatedFromEventArgs(TopPage, NavigationType.Pop));
        page.SendDisappearing();
        RemoveLogicalChild(page);
        page.WindowOwner = null;
        page.SendUnloaded();
        TopPage?.SendAppearing();
        ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
        Application.Current?.SendModalPopped(page);
        return page;
    }

    internal void AddAlert(AlertRequest request) => alerts.Add(request);

    internal void RemoveAlert(AlertRequest request) => alerts.Remove(request);
}

public interface IActivationState
{
    IMauiContext Context { get; }
}

public class Application : Element, IResourcesProvider, IApplication
{
    readonly List<Window> windows = new();
    ResourceDictionary? resources;
    Page? pendingMainPage;
    AppTheme userAppTheme;

    public Application()
    {
        Current = this;
    }

    public static Application? Current { get; set; }

    public event EventHandler<Page>? PageAppearing;
    public event EventHandler<Page>? PageDisappearing;
    public event EventHandler<ModalPushingEventArgs>? ModalPushing;
    public event EventHandler<ModalPushedEventArgs>? ModalPushed;
    public event EventHandler<ModalPoppingEventArgs>? ModalPopping;
    public event EventHandler<ModalPoppedEventArgs>? ModalPopped;

    public IReadOnlyList<Window> Windows => windows;

    public Page? MainPage
    {
        get => windows.FirstOrDefault()?.Page ?? pendingMainPage;
        set
        {
            if (windows.Count > 0)
            {
                windows[0].Page = value;
            }
            else
            {
                pendingMainPage = value;
            }
        }
    }

    public bool IsResourcesCreated => resources != null;

    public ResourceDictionary Resources
    {
        get => resources ??= new ResourceDictionary();
        set => resources = value;
    }

    /// <summary>
    /// With no user theme set, this stub answers Light, unlike MAUI, which asks the platform for
    /// its current theme.
    /// </summary>
    public AppTheme RequestedTheme => userAppTheme == AppTheme.Unspecified ? AppTheme.Light : userAppTheme;

    public IPlatformElementConfiguration<T, Application> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, Application>(this);

    protected virtual Window CreateWindow(IActivationState? activationState) =>
        new(pendingMainPage ?? throw new NotImplementedException("Either set MainPage or override CreateWindow."));

    public Window OpenFirstWindow(IActivationState? activationState)
    {
        var window = CreateWindow(activationState);
        windows.Add(window);
        AddLogicalChild(window);
        OnStart();
        window.SendCreatedAndActivated();
        return window;
    }

    public virtual void Quit()
    {
        foreach (var window in windows.ToArray())
        {
            window.SendDestroying();
        }

        Dispatching.Dispatcher.Main.Quit();
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnSleep()
    {
    }

    protected virtual void OnResume()
    {
    }

    internal void SendPageAppearing(Page page) => PageAppearing?.Invoke(this, page);

    internal void SendPageDisappearing(Page page) => PageDisappearing?.Invoke(this, page);

    internal void SendModalPushing(Page page) => ModalPushing?.Invoke(this, new ModalPushingEventArgs(page));

    internal void SendModalPushed(Page page) => ModalPushed?.Invoke(this, new ModalPushedEventArgs(page));

    internal void SendModalPopping(Page page) => ModalPopping?.Invoke(this, new ModalPoppingEventArgs(page));

    internal void SendModalPopped(Page page) => ModalPopped?.Invoke(this, new ModalPoppedEventArgs(page));
}

public sealed class ModalPushingEventArgs(Page modal) : EventArgs
{
    public Page Modal { get; } = modal;
}

public sealed class ModalPoppingEventArgs(Page modal) : EventArgs
{
    public Page Modal { get; } = modal;
    public bool Cancel { get; set; }
}

public interface IConfigPlatform
{
}

public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
{
    TElement Element { get; }
}

sealed class PlatformElementConfiguration<TPlatform, TElement>(TElement element) : IPlatformElementConfiguration<TPlatform, TElement>
    where TPlatform : IConfigPlatform where TElement : Element
{
    public TElement Element { get; } = element;
}

public class PlatformConfigurationRegistry
{
}
