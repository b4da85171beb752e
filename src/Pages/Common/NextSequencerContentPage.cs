using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Performance", "CA1812:Avoid uninstantiated internal classes")]
public abstract partial class NextSequencerContentPage : ContentPage
{
    private readonly IErrorService? _errorService;
    private readonly bool _showSkipButton;
    private readonly bool _showCloseButton;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected NextSequencerContentPage(
        NextSequencerViewModel viewModel,
        IErrorService errorService,
        bool showSkipButton,
        bool showCloseButton = false)
    {
        _errorService = errorService;
        _showSkipButton = showSkipButton;
        _showCloseButton = showCloseButton;

        BindingContext = viewModel;
    }

    protected NextSequencerContentPage()
    {
    }

    protected NextSequencerContentPage(NextSequencerViewModel viewModel, IErrorService errorService)
        : this(viewModel, errorService, false)
    {
    }

    protected NextSequencerContentPage(ICommand nextCommand)
    {
    }
}
