/*
 * Starts the app without a car and checks three things: the caution notice appears first, OK
 * dismisses it, and Menu opens the flyout.
 */
namespace OBDFusion.Tests;

public sealed class StartTests
{
    [Fact]
    public void StartShowsTheMainMenuAndItsFlyout()
    {
        using var app = new AppSession();
        var screen = app.Screen.WaitFor("Caution");
        Assert.Contains("== OBD Fusion ==", screen);

        screen = app.Send("tap OK");
        Assert.DoesNotContain("Caution", screen);

        screen = app.Send("tap Menu");
        Assert.Contains("== Menu ==", screen);
    }
}
