using OCTech.AppCore.Primitives;
using OCTech.Mvvm.Core.Primitives;

namespace OBDFusion.Tests;

public sealed class OptionListTests
{
    [Fact]
    public async Task SingleSelectionReturnsTheTappedItem()
    {
        using var app = new CommonSession();
        SingleOptionItem[] items = [new() { Title = "Engine", Detail = "7E8" }, new() { Title = "Transmission", Detail = "7E9" }];
        var pick = app.Dialogs.DisplaySingleSelectionDialogAsync(BasicServices.BasicPages, "Select an ECU", items);
        Assert.Contains("Transmission", app.WaitFor("7E9"));

        app.Send("tap Transmission");

        Assert.Same(items[1], await pick.WaitAsync(CommonSession.Timeout));
        Assert.DoesNotContain("7E9", app.Send("show"));
    }

    [Fact]
    public async Task MultipleSelectionStartsFromTheCallersChoiceAndReturnsTheCheckedItemsOnBack()
    {
        using var app = new CommonSession();
        MultipleOptionItem[] items = [new() { Title = "Engine" }, new() { Title = "Transmission" }, new() { Title = "ABS" }];
        var pick = app.Dialogs.DisplayMultipleOptionSelector(items, i => i.Title == "ABS", "Pick ECUs");
        Assert.Contains("[x] ABS", app.WaitFor("Pick ECUs"));

        app.Send("tap Engine");
        app.Send("back");

        Assert.Equal(["Engine", "ABS"], (await pick.WaitAsync(CommonSession.Timeout)).Select(i => i.Title));
    }

    [Fact]
    public async Task SingleSelectionCancelReturnsNothing()
    {
        using var app = new CommonSession();
        var pick = app.Dialogs.DisplayListAsync("Help topics", () => Task.FromResult(new List<(Uri, string)> { (new Uri("https://example.com/a"), "Connecting") }));
        Assert.Contains("https://example.com/a", app.WaitFor("Connecting"));

        app.Send("tap Cancel");

        Assert.Null(await pick.WaitAsync(CommonSession.Timeout));
    }
}
