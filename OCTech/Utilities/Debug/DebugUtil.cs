/*
 * Writes an exception to debug output, then breaks into the debugger only when one is attached;
 * otherwise execution continues.
 */
namespace OCTech.Utilities.Debug;

public static class DebugUtil
{
    public static void Assert(Exception exception)
    {
        System.Diagnostics.Debug.WriteLine(exception);
        if (System.Diagnostics.Debugger.IsAttached)
        {
            System.Diagnostics.Debugger.Break();
        }
    }
}
