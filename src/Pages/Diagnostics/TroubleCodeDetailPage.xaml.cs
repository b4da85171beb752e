using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using WelmeBex.AppCore.Services;
using WelmeBex.Mvvm.Core.Primitives;

namespace OBDFusion.Pages.Diagnostics;

public sealed partial class TroubleCodeDetailPage : ContentPage
{
    public TroubleCodeDetailPage(TroubleCodeModel troubleCode, IErrorService errorService)
    {
        InitializeComponent();

        MemoTextEditor.TextChanged += async (sender, args) =>
        {
            troubleCode.Memo = MemoTextEditor.Text;
            try { await troubleCode.SaveMemoAsync(); }
            catch (Exception exception) { errorService.ShowError(Strings.StorageError, exception); }
        };

        ExplanationTextEditor.TextChanged += async (sender, args) =>
        {
            troubleCode.Explanation = ExplanationTextEditor.Text;
            try { await troubleCode.SaveMemoAsync(); }
            catch (Exception exception) { errorService.ShowError(Strings.StorageError, exception); }
        };
    }
}
