using Microsoft.Maui.Controls;
using OCTech.Mvvm.ViewModels.Logs.Graphing;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Provides the UI for editing a graph configuration.
    /// </summary>
    public sealed partial class EditGraphPage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditGraphPage"/> class.
        /// </summary>
        /// <param name="editGraphViewModel">The view-model for the graph being edited.</param>
        public EditGraphPage(EditGraphViewModel editGraphViewModel)
        {
            // The page adds no logic of its own. Its XAML binds directly to the supplied view
            // model.
            BindingContext = editGraphViewModel;
            InitializeComponent();
        }
    }
}
