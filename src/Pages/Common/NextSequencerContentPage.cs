/*
 * Base page for a chain of modal steps driven by NextSequencerViewModel. It adds a Next toolbar
 * item, plus Skip and Close when requested. Commands come from the constructor, or are filled in
 * from the bound view model when BindingContext changes. When the view model raises Next with a
 * successor, the page builds the matching page and pushes it modally. A null successor closes the
 * chain instead.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Performance", "CA1812:Avoid uninstantiated internal classes")]
public abstract partial class NextSequencerContentPage : ContentPage
{
    readonly IErrorService? _errorService;
    /// <summary>
    /// AddButtons reads both flags, so each constructor sets them before calling it.
    /// </summary>
    readonly bool _showSkipButton;
    readonly bool _showCloseButton;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected NextSequencerContentPage(
        NextSequencerViewModel viewModel,
        IErrorService errorService,
        bool showSkipButton = false,
        bool showCloseButton = false)
    {
        _errorService = errorService;
        _showSkipButton = showSkipButton;
        _showCloseButton = showCloseButton;

        BindingContext = viewModel;
        AddButtons(viewModel.NextCommand, viewModel.SkipCommand);
    }

    /// <summary>
    /// These constructors always show Skip, with a null command that OnBindingContextChanged may
    /// fill in later.
    /// </summary>
    protected NextSequencerContentPage(ICommand nextCommand)
    {
        _showSkipButton = true;
        AddButtons(nextCommand, null);
    }

    protected NextSequencerContentPage()
    {
        _showSkipButton = true;
        AddButtons(null, null);
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (BindingContext is NextSequencerViewModel viewModel)
        {
            // Removing the handler before adding it keeps exactly one subscription, even when the
            // same view model is bound again.
            viewModel.Next -= OnNext;
            viewModel.Next += OnNext;
            foreach (var item in ToolbarItems)
            {
                // ??= fills only items that still lack a command. The item labelled "Skip" gets
                // SkipCommand and any other item gets NextCommand. Close already holds its own
                // command, so it is left alone.
                item.Command ??= item.Text == "Skip" ? viewModel.SkipCommand : viewModel.NextCommand;
            }
        }
    }

    void AddButtons(ICommand? nextCommand, ICommand? skipCommand)
    {
        ToolbarItems.Add(new ToolbarItem { Text = "Next", Command = nextCommand });
        if (_showSkipButton)
        {
            ToolbarItems.Add(new ToolbarItem { Text = "Skip", Command = skipCommand });
        }

        if (_showCloseButton)
        {
            // Close pops a single modal page.
            ToolbarItems.Add(new ToolbarItem { Text = "Close", Command = new Command(async () => await Navigation.PopModalAsync()) });
        }
    }

    async void OnNext(object? sender, NextSequencerViewModel? next)
    {
        if (next is null)
        {
            // Records whether any modal page was open before the stack is emptied.
            var opened = Navigation.ModalStack.Count > 0;
            while (Navigation.ModalStack.Count > 0)
            {
                // Pops one modal page at a time until the modal stack is empty.
                await Navigation.PopModalAsync();
            }

            if (opened)
            {
                // Runs only if modal pages were open, and then pops one page through the app-wide
                // navigation service. It requires App.Services to be set.
                await App.Services!.GetRequiredService<INavigationService>().PopAsync();
            }

            return;
        }

        // Finds the page by its simple type name; for example, SetupViewModel maps to SetupPage.
        // The first match wins, and First throws if no type in the assembly matches.
        var pageType = GetType().Assembly.GetTypes().First(t => t.Name == next.GetType().Name.Replace("ViewModel", "Page"));
        // A parameterless constructor is preferred. Otherwise ActivatorUtilities builds the page
        // from App.Services and supplies next as an extra constructor argument.
        var page = (Page)(pageType.GetConstructor(Type.EmptyTypes) is not null ? Activator.CreateInstance(pageType)! : ActivatorUtilities.CreateInstance(App.Services!, pageType, next));
        // Keeps any binding context the page's constructor set, and assigns next only when none
        // was set.
        page.BindingContext ??= next;
        await Navigation.PushModalAsync(page);
    }
}
