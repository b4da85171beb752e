using OCTech.AppCore.Primitives;
using OCTech.Mvvm.Core.Primitives;

namespace OBDFusion.Tests;

public sealed class OptionListTests
{
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task SingleSelectionReturnsTheTappedItem()
    {
        using var app = new CommonSession();
        SingleOptionItem[] items = [new() { Title = "Engine", Detail = "7E8" }, new() { Title = "Transmission", Detail = "7E9" }];
        var pick = app.Dialogs.DisplaySingleSelectionDialogAsync(BasicServices.BasicPages, "Select an ECU", items);
        Assert.Contains("Transmission", app.WaitFor("7E9"));

        app.Send("tap Transmission");

        Assert.Same(items[1], await pick.WaitAsync(Timeout));
        Assert.DoesNotContain("7E9", app.Send("show"));
    }
}
