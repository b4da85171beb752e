/*
 * Lists log files and passes play and open actions to the view-model's commands. The page
 * refreshes each time it appears and returns to the root page when the view-model raises
 * PlaybackOpened.
 */
using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Displays available log files.
    /// </summary>
    public sealed partial class LogFilesPage : LifecycleContentPage
    {
        readonly LogFilesViewModel viewModel;

        public LogFilesPage(LogFilesViewModel viewModel)
        {
            this.viewModel = viewModel;
            BindingContext = viewModel;
            InitializeComponent();
            viewModel.PlaybackOpened += async (_, _) => await Navigation.PopToRootAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.Refresh();
        }

        /// <summary>
        /// The tapped control's BindingContext is its file item, which becomes the command
        /// parameter.
        /// </summary>
        void OnPlayClicked(object sender, EventArgs e) => viewModel.PlayCommand.Execute(((BindableObject)sender).BindingContext);

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem lets the same file be tapped again. That assignment raises
            // SelectionChanged again with an empty selection, which this check skips.
            if (e.CurrentSelection.FirstOrDefault() is { } file)
            {
                ((CollectionView)sender).SelectedItem = null;
                viewModel.OpenCommand.Execute(file);
            }
        }
    }
}
