/*
 * Shows graphs of log data bound to their view-model, and asks that view-model to refresh each
 * time the page appears.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Devices;
using OBDFusion.Converters;
using OBDFusion.Pages.Common;
using OCTech.Graphing;
using OCTech.Maui.Localisation;
using OCTech.Mvvm.ViewModels.Logs.Graphing;
using Syncfusion.Maui.Toolkit.Charts;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Page that hosts the graphs view of log data.
    /// </summary>
    public sealed partial class GraphsPage : LifecycleContentPage
    {
        /// <summary>
        /// Kept in a field so OnAppearing can refresh without casting BindingContext.
        /// </summary>
        readonly GraphsViewModel viewModel;

        public GraphsPage(GraphsViewModel viewModel)
        {
            this.viewModel = viewModel;
            BindingContext = viewModel;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The base lifecycle handling runs before the refresh.
            base.OnAppearing();
            viewModel.Refresh();
        }
    }
}
