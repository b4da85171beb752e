using Microsoft.Maui.Platform;

namespace OBDFusion;

/// <summary>
/// The platform head: hands the app to the text-screen platform, as each real platform head hands it to its own.
/// </summary>
public static class Program
{
    public static int Main(string[] args) => TextScreen.Run(MauiProgram.CreateMauiApp, args, Console.In, Console.Out);
}
