/*
 * Hosts the graph layout settings and pops itself off the navigation stack each time its
 * view-model raises Closed.
 */
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Logs.Graphing;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// Page used to configure graph layout.
    /// </summary>
    public sealed partial class GraphConfigurationPage : LifecycleContentPage
    {
        public GraphConfigurationPage(GraphConfigurationViewModel viewModel)
        {
            BindingContext = viewModel;
            InitializeComponent();
            // PopAsync removes whichever page is on top of the stack.
            viewModel.Closed += async (_, _) => await Navigation.PopAsync();
        }
    }
}
