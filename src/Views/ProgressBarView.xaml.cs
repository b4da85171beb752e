using OCTech.Mvvm.ViewModels.Progress;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class ProgressBarView : PopupView
{
    /// <inheritdoc />
    private void InitializeComponent()
    {
        InitializeComponentFromSource();

        ProgressBar.PropertyChanged += (_, _) =>
        {
            SourceProgressIndicatorText.Text = ProgressBar.ProgressIndicatorText;
            SourceProgressCircleProgress.Progress = ProgressBar.Progress;
            SourceProgressCircleText.Text = ProgressBar.ProgressText;
            IsVisible = ProgressBar.IsVisible;
        };
    }
}
