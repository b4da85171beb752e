/*
 * Shows one trouble code and saves edits to its memo and explanation as they are typed.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Resources.Localization;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Diagnostics;

namespace OBDFusion.Pages.Diagnostics;

public sealed partial class TroubleCodeDetailPage : ContentPage
{
    public TroubleCodeDetailPage(TroubleCodeModel troubleCode, IErrorService errorService)
    {
        BindingContext = troubleCode;
        InitializeComponent();

        // Every text change copies the editor text into the model and saves at once, so one save
        // runs per keystroke.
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
