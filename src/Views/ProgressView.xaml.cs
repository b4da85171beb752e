using OCTech.Mvvm.ViewModels.Progress;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class ProgressView : PopupView
{
    /// <inheritdoc />
    private void InitializeComponent()
    {
        InitializeComponentFromSource();

        Progress.PropertyChanged += (_, _) =>
        {
            SourceText.Text = Progress.Text;
        };
    }
}
