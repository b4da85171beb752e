/*
 * View transitions that start together whenever a TransitionContentView's content changes, each
 * animating over its own duration and easing.
 */
namespace OCTech.Dashboards.Primitives;

public abstract class Transition
{
    public TimeSpan Duration { get; set; } = TimeSpan.FromMilliseconds(250);

    public Easing Easing { get; set; } = Easing.Linear;

    public abstract Task RunAsync(VisualElement view);
}

public sealed class RotationYTransition : Transition
{
    public double EndRotationY { get; set; }

    /// <summary>
    /// The duration is converted to whole milliseconds for the rotate animation; the default is 250
    /// ms.
    /// </summary>
    public override Task RunAsync(VisualElement view) => view.RotateYTo(EndRotationY, (uint)Duration.TotalMilliseconds, Easing);
}

public sealed class TransitionCollection : List<Transition>
{
}

public class TransitionContentView : ContentView
{
    public TransitionCollection Transitions { get; set; } = new();

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == nameof(Content) && Content is { } content)
        {
            // Iterates a copy of the list and starts each transition without awaiting it, so they
            // all run at once on the new content.
            foreach (var transition in Transitions.ToList())
            {
                _ = transition.RunAsync(content);
            }
        }
    }
}
