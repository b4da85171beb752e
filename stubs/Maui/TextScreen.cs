// Stand-in for the platform head: runs the MAUI app on a UI thread and shows its window as text, driven by typed commands.
using System.Globalization;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Platform;

/// <summary>
/// Acts as the application object itself: it owns its UI thread, renders the top page, car screen
/// and alerts as text, and turns typed commands into direct calls such as SendClicked, Text
/// assignments and PopAsync instead of platform input.
/// </summary>
public sealed class TextScreen : IPlatformApplication, IDisposable
{
    public const string Help = "commands: tap <text> | type <field> <text> | set <field> <value> | back | wait [seconds] | show | car <text> | car back | quit";

    readonly Thread uiThread;
    readonly List<(string Text, Action Action)> targets = new();
    readonly List<(string Name, Action<string> Set)> fields = new();
    Window? window;
    string? notice;

    /// <summary>
    /// The app is created inside the first work item on a background thread named UI; the caller
    /// blocks until the first window opens or startup throws, and that exception comes back wrapped
    /// in InvalidOperationException.
    /// </summary>
    TextScreen(Func<MauiApp> createMauiApp, string[] args)
    {
        Dispatcher.Reset();
        Arguments = args;
        var started = new ManualResetEventSlim();
        Exception? failure = null;
        uiThread = new Thread(() =>
        {
            Dispatcher.Main.Dispatch(() =>
            {
                try
                {
                    IPlatformApplication.Current = this;
                    var mauiApp = createMauiApp();
                    Services = mauiApp.Services;
                    Application = Services.GetRequiredService<IApplication>();
                    window = ((Application)Application).OpenFirstWindow(new ActivationState(new MauiContext(Services)));
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    started.Set();
                }
            });
            Dispatcher.Main.Run();
        }) { IsBackground = true, Name = "UI" };
        uiThread.Start();
        started.Wait();
        if (failure != null)
        {
            throw new InvalidOperationException("The app failed to start.", failure);
        }

        Idle();
    }

    public static string[] Arguments { get; private set; } = [];

    public IServiceProvider Services { get; private set; } = null!;

    public IApplication Application { get; private set; } = null!;

    public Window Window => window!;

    public bool IsRunning => uiThread.IsAlive;

    public static TextScreen Start(Func<MauiApp> createMauiApp, params string[] args) => new(createMauiApp, args);

    /// <summary>
    /// After each command the screen is printed only when it changed, or after show or wait; the
    /// loop ends at end of input or when the UI thread stops, and returns 0.
    /// </summary>
    public static int Run(Func<MauiApp> createMauiApp, string[] args, TextReader input, TextWriter output)
    {
        using var screen = Start(createMauiApp, args);
        output.WriteLine(Help);
        var last = screen.Render();
        output.WriteLine(last);
        Dispatcher.Main.UnhandledException += (_, ex) => output.WriteLine($"! {ex.GetType().Name}: {ex.Message}");
        string? line;
        while (screen.IsRunning && (line = input.ReadLine()) != null)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }

            output.WriteLine("> " + line.Trim());
            var result = screen.Send(line);
            if (!screen.IsRunning)
            {
                break;
            }

            if (result.Message != null)
            {
                output.WriteLine(result.Message);
            }

            if (result.Screen != last || line.Trim() is "show" || line.TrimStart().StartsWith("wait"))
            {
                output.WriteLine(result.Screen);
                last = result.Screen;
            }
        }

        screen.Idle();
        return 0;
    }

    public void Idle(double seconds = 2) => Dispatcher.Main.WaitIdle(TimeSpan.FromMilliseconds(150), TimeSpan.FromSeconds(seconds));

    /// <summary>
    /// quit and exit dispatch Quit and wait up to 5 s for the UI thread; wait sleeps the given
    /// seconds, or 1 when unreadable; other verbs run on the UI thread, then the screen is rendered
    /// afresh.
    /// </summary>
    public (string? Message, string Screen) Send(string line)
    {
        var text = line.Trim();
        var verb = text.Split(' ', 2)[0].ToLowerInvariant();
        var rest = text.Length > verb.Length ? text[verb.Length..].Trim() : string.Empty;
        string? message = null;
        switch (verb)
        {
            case "quit" or "exit":
                Dispatcher.Main.Dispatch(() => ((Application)Application).Quit());
                uiThread.Join(TimeSpan.FromSeconds(5));
                return (null, string.Empty);
            case "wait":
                Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1));
                break;
            case "show" or "":
                break;
            default:
                message = OnUi(() => Execute(verb, rest));
                break;
        }

        Idle();
        return (message, Render());
    }

    public string WaitFor(string text, double seconds = 10)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string screen;
        while (!(screen = Render()).Contains(text, StringComparison.OrdinalIgnoreCase) && DateTime.UtcNow < end)
        {
            Thread.Sleep(50);
        }

        return screen;
    }

    public string Render() => OnUi(RenderCore);

    T OnUi<T>(Func<T> func) => Dispatcher.Main.Invoke(func);

    string? Execute(string verb, string rest)
    {
        RenderCore();
        notice = null;
        switch (verb)
        {
            case "tap":
                var hash = rest.LastIndexOf(" #", StringComparison.Ordinal);
                var nth = hash > 0 && int.TryParse(rest[(hash + 2)..], out var n) ? n : 1;
                var target = Find(targets, nth > 1 ? rest[..hash] : rest, t => t.Text, nth);
                if (target.Action == null)
                {
                    return $"nothing to tap called '{rest}'";
                }

                target.Action();
                return null;
            case "type" or "set":
                // The longest leading text that names a field and ends at a space wins, so 'type
                // First name Ann' sets 'First name' to 'Ann'; otherwise the first word is matched
                // as a substring.
                foreach (var split in Enumerable.Range(1, Math.Max(1, rest.Length)).Reverse())
                {
                    var name = rest[..Math.Min(split, rest.Length)].Trim();
                    var field = fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (field.Set != null && (split >= rest.Length || rest[split] == ' '))
                    {
                        field.Set(rest[Math.Min(split, rest.Length)..].Trim());
                        return notice;
                    }
                }

                var first = rest.Split(' ', 2);
                var match = Find(fields, first[0], f => f.Name);
                if (match.Set == null)
                {
                    return $"no field called '{first[0]}'";
                }

                match.Set(first.Length > 1 ? first[1] : string.Empty);
                return notice;
            case "back":
                return Back() ? null : "nothing to go back to";
            case "car":
                var car = CarScreen;
                if (car == null)
                {
                    return "no car screen is connected";
                }

                return (rest.Equals("back", StringComparison.OrdinalIgnoreCase) ? car.Back() : car.Tap(rest)) ? null : $"nothing on the car screen called '{rest}'";
            default:
                return $"unknown command '{verb}'. {Help}";
        }
    }

    /// <summary>
    /// Matching is a case-insensitive substring with exact names first; too few matches give the
    /// default tuple, which callers detect by its null Action or Set.
    /// </summary>
    static T Find<T>(List<T> items, string text, Func<T, string> name, int nth = 1) =>
        items.Where(i => name(i).Contains(text, StringComparison.OrdinalIgnoreCase)).OrderBy(i => !string.Equals(name(i), text, StringComparison.OrdinalIgnoreCase)).ElementAtOrDefault(nth - 1)!;

    /// <summary>
    /// In place of a device back button: the newest alert gets its cancel answer, then the top
    /// modal handles back itself, pops inside, or closes; then an overlay flyout closes, then the
    /// deepest navigation stack pops.
    /// </summary>
    bool Back()
    {
        if (Window.Alerts.LastOrDefault() is { } alert)
        {
            alert.Answer(alert.Cancel);
            return true;
        }

        if (Window.ModalStack.LastOrDefault() is { } modal)
        {
            if (!modal.SendBackButtonPressed())
            {
                if (Deepest(modal) is { Stack.Count: > 1 } modalNavigation)
                {
                    _ = modalNavigation.PopAsync();
                }
                else
                {
                    _ = modal.Navigation.PopModalAsync();
                }
            }

            return true;
        }

        if (Window.Page is FlyoutPage { IsPresented: true } flyout && flyout.FlyoutLayoutBehavior != FlyoutLayoutBehavior.Split)
        {
            flyout.IsPresented = false;
            return true;
        }

        if (Deepest(Window.Page) is { Stack.Count: > 1 } navigation)
        {
            if (!navigation.CurrentPage!.SendBackButtonPressed())
            {
                _ = navigation.PopAsync();
            }

            return true;
        }

        return false;
    }

    static CarPlay.CPInterfaceController? CarScreen => UIKit.UIApplication.SharedApplication.ConnectedScenes.OfType<CarPlay.CPTemplateApplicationScene>().FirstOrDefault()?.InterfaceController;

    static NavigationPage? Deepest(Page? page)
    {
        NavigationPage? found = null;
        while (page != null)
        {
            if (page is NavigationPage navigationPage)
            {
                found = navigationPage;
            }

            page = page switch
            {
                NavigationPage n => n.CurrentPage,
                FlyoutPage f => f.Detail,
                TabbedPage t => t.CurrentPage,
                _ => null,
            };
        }

        return found;
    }

    /// <summary>
    /// Targets and fields are rebuilt on every render; alert buttons go to the front, so tap finds
    /// them before page controls with the same text.
    /// </summary>
    string RenderCore()
    {
        targets.Clear();
        fields.Clear();
        var output = new StringBuilder();
        var page = Window.TopPage;
        if (page != null)
        {
            RenderPage(page, output);
        }

        if (CarScreen is { } carScreen)
        {
            output.AppendLine("==== car screen ====").AppendLine(carScreen.Describe());
        }

        foreach (var alert in Window.Alerts)
        {
            output.AppendLine("---- " + (alert.Title ?? "Alert") + " ----");
            if (!string.IsNullOrEmpty(alert.Message))
            {
                output.AppendLine(alert.Message);
            }

            if (alert.IsPrompt)
            {
                output.AppendLine("Answer: " + alert.Text);
                fields.Add(("Answer", v => alert.Text = v));
            }

            output.AppendLine(string.Join(" ", alert.Buttons.Select(b => $"[{b}]")));
            foreach (var button in alert.Buttons)
            {
                targets.Insert(0, (button, () => alert.Answer(button)));
            }
        }

        return output.ToString().TrimEnd();
    }

    void RenderPage(Page page, StringBuilder output)
    {
        switch (page)
        {
            case FlyoutPage flyout:
                if (flyout.IsPresented && flyout.Flyout != null)
                {
                    RenderPage(flyout.Flyout, output);
                    output.AppendLine("----");
                }
                else
                {
                    output.AppendLine("[Menu]");
                    targets.Add(("Menu", () => flyout.IsPresented = true));
                }

                if (flyout.Detail != null)
                {
                    RenderPage(flyout.Detail, output);
                }

                return;
            case NavigationPage navigation when navigation.CurrentPage != null:
                if (navigation.Stack.Count > 1 && NavigationPage.GetHasBackButton(navigation.CurrentPage))
                {
                    output.Append("[< Back] ");
                    targets.Add(("< Back", () => Back()));
                }

                RenderPage(navigation.CurrentPage, output);
                return;
        }

        output.AppendLine("== " + (page.Title ?? page.GetType().Name) + " ==");
        var toolbar = page.ToolbarItems.Where(t => t.IsVisible && !string.IsNullOrEmpty(t.Text)).ToList();
        if (toolbar.Count > 0)
        {
            output.AppendLine(string.Join(" ", toolbar.Select(t => $"[{t.Text}]")));
        }

        if (page is TabbedPage tabbed)
        {
            output.AppendLine(string.Join(" | ", tabbed.Children.Select(c => c == tabbed.CurrentPage ? $"<{c.Title}>" : c.Title)));
            foreach (var child in tabbed.Children)
            {
                targets.Add((child.Title ?? child.GetType().Name, () => tabbed.CurrentPage = child));
            }

            if (tabbed.CurrentPage != null)
            {
                RenderPage(tabbed.CurrentPage, output);
            }
        }
        else
        {
            foreach (var child in page.VisibleChildren)
            {
                RenderElement(child, output, string.Empty);
            }
        }

        targets.AddRange(toolbar.Select(t => (t.Text!, (Action)t.Activate)));
    }

    void RenderElement(Element element, StringBuilder output, string indent)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }

        if (element is Page page)
        {
            RenderPage(page, output);
            return;
        }

        var start = output.Length;
        var name = element.AutomationId ?? element.StyleId;
        switch (element)
        {
            case Label label:
                Line(output, indent, label.DisplayText);
                break;
            case Button button:
                var buttonText = button.Text ?? button.ImageSource?.Describe() ?? name ?? "button";
                Line(output, indent, $"[{buttonText}]");
                targets.Add((buttonText, button.SendClicked));
                break;
            case ImageButton imageButton:
                var imageText = name ?? imageButton.Source?.Describe() ?? "image";
                Line(output, indent, $"[{imageText}]");
                targets.Add((imageText, imageButton.SendClicked));
                break;
            case InputView input:
                var inputName = input.Placeholder ?? name ?? input.GetType().Name;
                Line(output, indent, $"{inputName}: {(input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text)}");
                fields.Add((inputName, v =>
                {
                    input.Text = v;
                    input.SendCompleted();
                }));
                break;
            case Switch toggle:
                var switchName = name ?? "switch";
                Line(output, indent, $"{switchName}: {(toggle.IsToggled ? "on" : "off")}");
                targets.Add((switchName, () => toggle.IsToggled = !toggle.IsToggled));
                fields.Add((switchName, v => toggle.IsToggled = v is "on" or "true" or "1"));
                break;
            case CheckBox check:
                var checkName = name ?? "check";
                Line(output, indent, $"[{(check.IsChecked ? "x" : " ")}] {(name ?? string.Empty)}".TrimEnd());
                targets.Add((checkName, () => check.IsChecked = !check.IsChecked));
                break;
            case RadioButton radio:
                var radioText = radio.Content?.ToString() ?? name ?? "option";
                Line(output, indent, $"({(radio.IsChecked ? "o" : " ")}) {radioText}");
                targets.Add((radioText, () => radio.IsChecked = true));
                break;
            case Slider slider:
                var sliderName = name ?? "slider";
                Line(output, indent, $"{sliderName}: {slider.Value:0.##} ({slider.Minimum:0.##}-{slider.Maximum:0.##})");
                fields.Add((sliderName, v => slider.SendDrag(double.Parse(v, CultureInfo.InvariantCulture))));
                break;
            case Stepper stepper:
                var stepperName = name ?? "stepper";
                Line(output, indent, $"{stepperName}: {stepper.Value:0.##}");
                fields.Add((stepperName, v => stepper.Value = double.Parse(v, CultureInfo.InvariantCulture)));
                break;
            case Picker picker:
                var pickerName = picker.Title ?? name ?? "picker";
                var items = picker.DisplayItems;
                Line(output, indent, $"{pickerName}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "(none)")}");
                targets.Add((pickerName, async () =>
                {
                    var index = items.ToList().IndexOf(await Window.Page!.DisplayActionSheetAsync(pickerName, "Cancel", null, [.. items]) ?? string.Empty);
                    if (index >= 0)
                    {
                        picker.SelectedIndex = index;
                    }
                }));
                fields.Add((pickerName, v =>
                {
                    var index = items.ToList().FindIndex(i => string.Equals(i, v, StringComparison.OrdinalIgnoreCase));
                    if (index < 0 && !(int.TryParse(v, out index) && index < items.Count))
                    {
                        notice = $"{pickerName} has no item '{v}'; tap {pickerName} for its items";
                        return;
                    }

                    picker.SelectedIndex = index;
                }));
                break;
            case DatePicker datePicker:
                Line(output, indent, $"{name ?? "date"}: {datePicker.Date:d}");
                fields.Add((name ?? "date", v => datePicker.Date = DateTime.Parse(v, CultureInfo.InvariantCulture)));
                break;
            case ProgressBar progress:
                Line(output, indent, $"{name ?? "progress"}: {progress.Progress:P0}");
                break;
            case ActivityIndicator { IsRunning: true }:
                Line(output, indent, "...");
                break;
            case WebView web:
                Line(output, indent, web.DisplayText);
                break;
            case GraphicsView graphics when graphics.Drawable != null && graphics.Drawable.GetType().GetMethod("ToString", Type.EmptyTypes)!.DeclaringType != typeof(object):
                Line(output, indent, graphics.Drawable.ToString() ?? string.Empty);
                break;
            case ItemsView list:
                foreach (var (item, view) in list is CarouselView carousel ? list.RealizedItems.Skip(carousel.Position).Take(1) : list.RealizedItems)
                {
                    var itemStart = targets.Count;
                    var lineStart = output.Length;
                    RenderElement(view, output, indent + "  ");
                    var itemText = string.Join(" ", output.ToString(lineStart, output.Length - lineStart).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                    if (item != null && itemText.Length > 0)
                    {
                        output.Insert(lineStart + indent.Length, "* ");
                        targets.Insert(itemStart, (itemText, () =>
                        {
                            list.SendItemTapped(item);
                            if (view is View tapped)
                            {
                                tapped.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(tapped));
                            }
                        }));
                    }
                }

                return;
            case MenuItem menuItem when !string.IsNullOrEmpty(menuItem.Text):
                Line(output, indent, $"[{menuItem.Text}]");
                targets.Add((menuItem.Text!, menuItem is SwipeItem swipe ? swipe.OnInvoked : menuItem.Activate));
                return;
        }

        var targetIndex = targets.Count;
        foreach (var child in element.VisibleChildren)
        {
            RenderElement(child, output, indent);
        }

        // A view with tap gestures becomes one target named by its children's rendered text, or by
        // its name or image, placed ahead of its children's targets.
        if (element is View view2 && view2.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
        {
            var text = string.Join(" ", output.ToString(start, output.Length - start).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            text = text.Length > 0 ? text : name ?? (view2 as Image)?.Source?.Describe() ?? string.Empty;
            if (text.Length > 0)
            {
                if (output.Length == start)
                {
                    Line(output, indent, $"[{text}]");
                }

                targets.Insert(targetIndex, (text, () => taps.ForEach(t => t.SendTapped(view2))));
            }
        }
    }

    static void Line(StringBuilder output, string indent, string? text)
    {
        if (!string.IsNullOrWhiteSpace(text))
        {
            output.Append(indent).AppendLine(text.Trim());
        }
    }

    public void Dispose()
    {
        if (uiThread.IsAlive)
        {
            Dispatcher.Main.Dispatch(() => ((Application)Application).Quit());
            uiThread.Join(TimeSpan.FromSeconds(5));
        }

        if (IPlatformApplication.Current == this)
        {
            IPlatformApplication.Current = null;
        }
    }

    sealed class ActivationState(IMauiContext context) : IActivationState
    {
        public IMauiContext Context { get; } = context;
    }
}
