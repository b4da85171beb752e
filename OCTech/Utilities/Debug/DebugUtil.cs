namespace OCTech.Utilities.Debug;

/// <summary>
/// Checks made while debugging.
/// </summary>
public static class DebugUtil
{
    /// <summary>Breaks into the debugger on an exception that should not happen, and writes it to the debug output.</summary>
    public static void Assert(Exception exception)
    {
        System.Diagnostics.Debug.WriteLine(exception);
        if (System.Diagnostics.Debugger.IsAttached)
        {
            System.Diagnostics.Debugger.Break();
        }
    }
}
