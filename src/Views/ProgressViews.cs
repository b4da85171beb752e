/*
 * Two progress dialogs that each keep their view model, close themselves on opening if that model
 * is already closed, and can build their layout in code: a spinner, message and Cancel button for
 * ProgressView, and a message, progress bar, progress text and Cancel button for ProgressBarView.
 */
using OCTech.Mvvm.ViewModels.Progress;

namespace OBDFusion.Views;

public sealed partial class ProgressView
{
    private readonly ProgressViewModel Progress;
    private readonly Label SourceText = new();

    public ProgressView(ProgressViewModel viewModel)
        : base(viewModel)
    {
        Progress = viewModel;
        InitializeComponent();
        Opened += (_, _) =>
        {
            // The model can close before the window opens, for example when the work ends first,
            // and this check keeps such a dialog from staying on screen.
            if (viewModel.IsClosed)
            {
                Close();
            }
        };
    }

    private void InitializeComponentFromSource()
    {
        SourceText.Text = Progress.Text;
        var cancel = new Button { Text = "Cancel", Command = Progress.CancelCommand };
        // Text above is copied once, not bound; only this visibility follows the model, and its
        // path resolves against the BindingContext that the next line sets on the layout.
        cancel.SetBinding(VisualElement.IsVisibleProperty, nameof(ProgressViewModel.CanCancel));
        Content = new VerticalStackLayout { BindingContext = Progress, Children = { new ActivityIndicator { IsRunning = true }, SourceText, cancel } };
    }
}

public sealed partial class ProgressBarView
{
    private readonly ProgressBarViewModel ProgressBar;
    private readonly Label SourceProgressIndicatorText = new();
    private readonly Microsoft.Maui.Controls.ProgressBar SourceProgressCircleProgress = new();
    private readonly Label SourceProgressCircleText = new();

    public ProgressBarView(ProgressBarViewModel viewModel)
        : base(viewModel)
    {
        ProgressBar = viewModel;
        InitializeComponent();
        Opened += (_, _) =>
        {
            if (viewModel.IsClosed)
            {
                Close();
            }
        };
    }

    private void InitializeComponentFromSource()
    {
        // No BindingContext or binding is set here, so these values are copied once.
        SourceProgressIndicatorText.Text = ProgressBar.ProgressIndicatorText;
        SourceProgressCircleProgress.Progress = ProgressBar.Progress;
        SourceProgressCircleText.Text = ProgressBar.ProgressText;
        Content = new VerticalStackLayout
        {
            Children = { SourceProgressIndicatorText, SourceProgressCircleProgress, SourceProgressCircleText, new Button { Text = "Cancel", Command = ProgressBar.CancelCommand } },
        };
    }
}
