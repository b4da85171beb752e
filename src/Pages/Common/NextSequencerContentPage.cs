using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using WelmeBex.AppCore.Services;
using WelmeBex.Mvvm.ViewModels;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Performance", "CA1812:Avoid uninstantiated internal classes")]
public abstract partial class NextSequencerContentPage : ContentPage
{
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
}
