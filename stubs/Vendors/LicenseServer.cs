// Stand-in for the maker's licence server: it refuses every file-access licence unless a test grants one.
namespace LicenseServer;

public static class LicenseServerClient
{
    static bool granted;

    /// <summary>Asks the server whether the user's licence includes file access.</summary>
    public static bool IsFileAccessGranted() => Volatile.Read(ref granted);

    /// <summary>Makes the server grant (or refuse again) file access; only a test calls this.</summary>
    public static void SetFileAccessGranted(bool value) => Volatile.Write(ref granted, value);
}
