namespace OCTech.AppCore.Primitives;

/// <summary>Carries a flag that changed.</summary>
public sealed class BoolEventArgs(bool value) : EventArgs
{
    public bool Value { get; } = value;
}

/// <summary>Makes event arguments from flags.</summary>
public static class BoolEventArgsExtensions
{
    public static BoolEventArgs GetEventArgs(this bool value) => new(value);
}
