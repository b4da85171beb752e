using OCTech.Mvvm.ViewModels.Progress;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class ProgressView : PopupView
{
    /// <inheritdoc />
    private void InitializeComponent()
    {
        InitializeComponentFromSource();

        Progress.PropertyChanged += (args, sender) =>
        {
            SourceText.Text = Progress.Text;
        };
    }
}
