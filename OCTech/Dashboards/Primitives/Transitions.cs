namespace OCTech.Dashboards.Primitives;

/// <summary>An animation that a <see cref="TransitionContentView"/> runs on the content it receives.</summary>
public abstract class Transition
{
    public TimeSpan Duration { get; set; } = TimeSpan.FromMilliseconds(250);

    public Easing Easing { get; set; } = Easing.Linear;

    public abstract Task RunAsync(VisualElement view);
}

/// <summary>Turns the content around its vertical axis.</summary>
public sealed class RotationYTransition : Transition
{
    public double EndRotationY { get; set; }

    public override Task RunAsync(VisualElement view) => view.RotateYTo(EndRotationY, (uint)Duration.TotalMilliseconds, Easing);
}

/// <summary>The transitions of a <see cref="TransitionContentView"/>.</summary>
public sealed class TransitionCollection : List<Transition>
{
}

/// <summary>A content view that animates each new content with its transitions.</summary>
public class TransitionContentView : ContentView
{
    public TransitionCollection Transitions { get; set; } = new();

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == nameof(Content) && Content is { } content)
        {
            foreach (var transition in Transitions.ToList())
            {
                _ = transition.RunAsync(content);
            }
        }
    }
}
