// Stand-in for the maker's licence server: it refuses every file-access licence unless a test grants one.
namespace LicenseServer;

public static class LicenseServerClient
{
    static bool granted;

    public static bool IsFileAccessGranted() => Volatile.Read(ref granted);

    public static void SetFileAccessGranted(bool value) => Volatile.Write(ref granted, value);
}
