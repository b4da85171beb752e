/*
 * Wraps a bool in EventArgs; GetEventArgs lets callers write true.GetEventArgs().
 */
namespace OCTech.AppCore.Primitives;

public sealed class BoolEventArgs(bool value) : EventArgs
{
    public bool Value { get; } = value;
}

public static class BoolEventArgsExtensions
{
    public static BoolEventArgs GetEventArgs(this bool value) => new(value);
}
