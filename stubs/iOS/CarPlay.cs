// Stand-in for Apple's CarPlay (Xamarin/.NET iOS binding): a head unit that keeps the template stack, prints the visible template as text, and lets a caller tap its items, buttons, tabs and alert actions.
using Foundation;
using UIKit;

namespace CarPlay;

public class CPTemplate : NSObject
{
    public string? TabTitle { get; set; }

    internal virtual string? Caption => TabTitle;

    public virtual string Describe() => Caption ?? GetType().Name;

    /// <summary>
    /// Text rendering and tapping have no counterpart in CarPlay, where the system draws templates
    /// and routes touches. Here a tap compares the shown text case-insensitively after trimming,
    /// and a plain template accepts none.
    /// </summary>
    public virtual bool Tap(string text) => false;

    public override string ToString() => Describe();

    internal static bool Matches(string? shown, string text) => string.Equals(shown?.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase);

    internal static string Lines(string? title, IEnumerable<object> elements) => string.Join("\n", (title == null ? [] : new[] { title }).Concat(elements.Select(e => "  " + e)));
}

public interface ICPListTemplateItem
{
    string? Text { get; }
}

public interface ICPSelectableListItem : ICPListTemplateItem
{
    Action<ICPSelectableListItem, Action>? Handler { get; set; }
}

public class CPListItem(string? text, string? detailText) : NSObject, ICPSelectableListItem
{
    public string? Text { get; } = text;
    public string? DetailText { get; private set; } = detailText;
    public bool Enabled { get; set; } = true;
    public Action<ICPSelectableListItem, Action>? Handler { get; set; }
    public void SetDetailText(string? detailText) => DetailText = detailText;

    /// <summary>
    /// CarPlay calls the handler itself when the driver picks a row; here a caller must do so. A
    /// disabled row is refused, and a missing completion is replaced by one that does nothing.
    /// </summary>
    public bool Select(Action? completionBlock = null)
    {
        if (!Enabled) return false;
        Handler?.Invoke(this, completionBlock ?? (() => { }));
        return true;
    }

    public override string ToString() => $"[{Text}]" + (Enabled ? "" : " (disabled)") + (string.IsNullOrEmpty(DetailText) ? "" : " " + DetailText);
}

public class CPListSection(ICPListTemplateItem[] items) : NSObject
{
    public CPListSection(ICPListTemplateItem[] items, string? header, string? sectionIndexTitle) : this(items) => Header = header;
    public ICPListTemplateItem[] Items { get; } = items;
    public string? Header { get; }
}

public class CPListTemplate(string? title, CPListSection[] sections) : CPTemplate
{
    public string? Title { get; } = title;
    public CPListSection[] Sections { get; private set; } = sections;
    public void UpdateSections(CPListSection[] sections) => Sections = sections;
    internal override string? Caption => TabTitle ?? Title;
    public override string Describe() => Lines(Caption, Sections.SelectMany(s => (s.Header == null ? [] : new object[] { s.Header }).Concat(s.Items.Select(i => i is CPListItem ? i : (object)(i.Text ?? "")))));
    public override bool Tap(string text) => Sections.SelectMany(s => s.Items).OfType<CPListItem>().FirstOrDefault(i => Matches(i.Text, text))?.Select() ?? false;
}

public class CPGridButton(string[] titleVariants, UIImage image, Action<CPGridButton>? handler) : NSObject
{
    public string[] TitleVariants { get; private set; } = titleVariants;
    public UIImage Image { get; } = image;
    public bool Enabled { get; set; } = true;
    public void UpdateTitles(string[] titleVariants) => TitleVariants = titleVariants;

    public bool Press()
    {
        if (!Enabled) return false;
        handler?.Invoke(this);
        return true;
    }

    public override string ToString() => $"[{TitleVariants.FirstOrDefault()}]" + (Enabled ? "" : " (disabled)");
}

public class CPGridTemplate(string? title, CPGridButton[] gridButtons) : CPTemplate
{
    public string? Title { get; } = title;
    public CPGridButton[] GridButtons { get; } = gridButtons;
    internal override string? Caption => TabTitle ?? Title;
    public override string Describe() => Lines(Caption, GridButtons);
    public override bool Tap(string text) => GridButtons.FirstOrDefault(b => b.TitleVariants.Any(t => Matches(t, text)))?.Press() ?? false;
}

public enum CPAlertActionStyle : long { Default, Cancel, Destructive }

public class CPAlertAction(string title, CPAlertActionStyle style, Action<CPAlertAction> handler) : NSObject
{
    public string Title { get; } = title;
    public CPAlertActionStyle Style { get; } = style;

    public bool Press()
    {
        handler?.Invoke(this);
        return true;
    }

    public override string ToString() => $"[{Title}]";
}

public class CPAlertTemplate(string[] titleVariants, CPAlertAction[] actions) : CPTemplate
{
    public string[] TitleVariants { get; } = titleVariants;
    public CPAlertAction[] Actions { get; } = actions;
    internal override string? Caption => TitleVariants.FirstOrDefault();
    public override string Describe() => Lines("Alert: " + Caption, Actions);
    public override bool Tap(string text) => Actions.FirstOrDefault(a => Matches(a.Title, text))?.Press() ?? false;
}

public class CPInformationItem(string? title, string? detail) : NSObject
{
    public string? Title { get; set; } = title;
    public string? Detail { get; set; } = detail;
    public override string ToString() => $"{Title}: {Detail}";
}

public enum CPTextButtonStyle : long { Normal, Cancel, Confirm }

public class CPTextButton(string title, CPTextButtonStyle textStyle, Action<CPTextButton> handler) : NSObject
{
    public string Title { get; set; } = title;

    public bool Press()
    {
        handler?.Invoke(this);
        return true;
    }

    public override string ToString() => $"[{Title}]";
}

public enum CPInformationTemplateLayout : long { Leading, TwoColumn }

public class CPInformationTemplate(string title, CPInformationTemplateLayout layout, CPInformationItem[] items, CPTextButton[] actions) : CPTemplate
{
    public string Title { get; set; } = title;
    public CPInformationTemplateLayout Layout { get; } = layout;
    public CPInformationItem[] Items { get; set; } = items;
    public CPTextButton[] Actions { get; set; } = actions;
    internal override string? Caption => TabTitle ?? Title;
    public override string Describe() => Lines(Caption, Items.Concat<object>(Actions));
    public override bool Tap(string text) => Actions.FirstOrDefault(a => Matches(a.Title, text))?.Press() ?? false;
}

public interface ICPTabBarTemplateDelegate
{
    void DidSelectTemplate(CPTabBarTemplate tabBarTemplate, CPTemplate selectedTemplate);
}

public abstract class CPTabBarTemplateDelegate : NSObject, ICPTabBarTemplateDelegate
{
    public abstract void DidSelectTemplate(CPTabBarTemplate tabBarTemplate, CPTemplate selectedTemplate);
}

public class CPTabBarTemplate(CPTemplate[] templates) : CPTemplate
{
    int selected;
    public CPTemplate[] Templates { get; private set; } = templates;
    public CPTemplate? SelectedTemplate => Templates.Length == 0 ? null : Templates[Math.Min(selected, Templates.Length - 1)];
    public ICPTabBarTemplateDelegate? Delegate { get; set; }
    public void UpdateTemplates(CPTemplate[] newTemplates) => Templates = newTemplates;
    public void SelectTemplate(CPTemplate newTemplate) => selected = Math.Max(0, Array.IndexOf(Templates, newTemplate));

    public override string Describe() => string.Join(" ", Templates.Select(t => t == SelectedTemplate ? $"<{t.Caption}>" : $"[{t.Caption}]")) + (SelectedTemplate == null ? "" : "\n" + SelectedTemplate.Describe());

    public override bool Tap(string text)
    {
        var tab = Templates.FirstOrDefault(t => Matches(t.Caption, text));
        if (tab == null) return SelectedTemplate?.Tap(text) ?? false;
        SelectTemplate(tab);
        Delegate?.DidSelectTemplate(this, tab);
        return true;
    }
}

public class CPInterfaceController : NSObject
{
    readonly List<CPTemplate> stack = new();

    public CPTemplate? TopTemplate => stack.LastOrDefault();
    public CPTemplate? PresentedTemplate { get; private set; }
    public CPTemplate[] TemplateStack => stack.ToArray();

    public void SetRootTemplate(CPTemplate rootTemplate, bool animated, Action<bool, NSError>? completion) => Run(completion, () =>
    {
        if (rootTemplate is CPAlertTemplate) return "An alert template must be presented.";
        stack.Clear();
        stack.Add(rootTemplate);
        return null;
    });

    public void PushTemplate(CPTemplate templateToPush, bool animated, Action<bool, NSError>? completion) => Run(completion, () =>
    {
        if (stack.Count == 0) return "There is no root template to push onto.";
        if (templateToPush is CPTabBarTemplate or CPAlertTemplate) return $"A {templateToPush.GetType().Name} cannot be pushed.";
        if (stack.Contains(templateToPush)) return "The template is already in the navigation hierarchy.";
        if (stack.Count >= 5) return "The template hierarchy is at its maximum depth.";
        stack.Add(templateToPush);
        return null;
    });

    public Task<bool> PushTemplateAsync(CPTemplate templateToPush, bool animated) => RunAsync(c => PushTemplate(templateToPush, animated, c));

    public void PopTemplate(bool animated, Action<bool, NSError>? completion) => Run(completion, () =>
    {
        if (stack.Count <= 1) return "There is no template to pop.";
        stack.RemoveAt(stack.Count - 1);
        return null;
    });

    public Task<bool> PopTemplateAsync(bool animated) => RunAsync(c => PopTemplate(animated, c));

    public void PopToRootTemplate(bool animated, Action<bool, NSError>? completion) => Run(completion, () =>
    {
        if (stack.Count > 1) stack.RemoveRange(1, stack.Count - 1);
        return null;
    });

    /// <summary>
    /// Any template can be presented here, while CarPlay presents only modal kinds such as alerts
    /// and action sheets.
    /// </summary>
    public void PresentTemplate(CPTemplate templateToPresent, bool animated, Action<bool, NSError>? completion) => Run(completion, () =>
    {
        if (PresentedTemplate != null) return "A template is already presented.";
        PresentedTemplate = templateToPresent;
        return null;
    });

    public Task<bool> PresentTemplateAsync(CPTemplate templateToPresent, bool animated) => RunAsync(c => PresentTemplate(templateToPresent, animated, c));

    public void DismissTemplate(bool animated, Action<bool, NSError>? completion) => Run(completion, () =>
    {
        if (PresentedTemplate == null) return "There is no presented template to dismiss.";
        PresentedTemplate = null;
        return null;
    });

    /// <summary>
    /// The completion runs before the call returns and the animated flag is ignored, unlike
    /// CarPlay, which finishes asynchronously. A refused change reports false with an NSError whose
    /// description is the returned text.
    /// </summary>
    static void Run(Action<bool, NSError>? completion, Func<string?> change)
    {
        var failure = change();
        completion?.Invoke(failure == null, failure == null ? null! : new NSError("CPInterfaceController", 1, failure));
    }

    static Task<bool> RunAsync(Action<Action<bool, NSError>> start)
    {
        var done = new TaskCompletionSource<bool>();
        start((ok, error) => _ = error == null ? done.TrySetResult(ok) : done.TrySetException(new NSErrorException(error)));
        return done.Task;
    }

    /// <summary>
    /// There is no real counterpart to this: it stands in for the head unit's back button and
    /// refuses while a template is presented or only the root remains.
    /// </summary>
    public bool Back()
    {
        if (PresentedTemplate != null || stack.Count <= 1) return false;
        stack.RemoveAt(stack.Count - 1);
        return true;
    }

    public bool Tap(string text) => (PresentedTemplate ?? TopTemplate)?.Tap(text) ?? false;

    public string Describe() => (TopTemplate?.Describe() ?? "(no template)") + (PresentedTemplate == null ? "" : "\n" + PresentedTemplate.Describe());

    public override string ToString() => Describe();
}

public class CPTemplateApplicationSceneDelegate : UISceneDelegate
{
    public virtual void DidConnect(CPTemplateApplicationScene templateApplicationScene, CPInterfaceController interfaceController) { }
    public virtual void DidDisconnect(CPTemplateApplicationScene templateApplicationScene, CPInterfaceController interfaceController) { }
}

public class CPTemplateApplicationScene : UIScene
{
    public CPInterfaceController InterfaceController { get; } = new();

    /// <summary>
    /// In CarPlay the system creates and connects the scene; here a caller does it, with the
    /// delegate notified before the scene becomes foreground active.
    /// </summary>
    public static CPTemplateApplicationScene Connect(CPTemplateApplicationSceneDelegate sceneDelegate)
    {
        var scene = new CPTemplateApplicationScene { Delegate = sceneDelegate };
        sceneDelegate.DidConnect(scene, scene.InterfaceController);
        scene.ChangeActivationState(UISceneActivationState.ForegroundActive);
        return scene;
    }

    public void Disconnect()
    {
        ChangeActivationState(UISceneActivationState.Background);
        (Delegate as CPTemplateApplicationSceneDelegate)?.DidDisconnect(this, InterfaceController);
        ChangeActivationState(UISceneActivationState.Unattached);
    }
}
