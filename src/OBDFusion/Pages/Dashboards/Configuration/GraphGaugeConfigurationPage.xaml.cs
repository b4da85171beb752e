using OCTech.AppCore.DataBinding;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dashboards.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace OBDFusion.Pages.Dashboards.Configuration;

[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification =
    "Created using XAML creation wizard.")]
public sealed partial class GraphGaugeConfigurationPage : ConfigurationPage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="GraphGaugeConfigurationPage" /> class.
    /// </summary>
    /// <param name="viewModel">the configuration view model</param>
    /// <param name="errorService">the error service</param>
    /// <exception cref="ArgumentNullException">
    ///     viewModel
    ///     or
    ///     errorService
    /// </exception>
    public GraphGaugeConfigurationPage(GraphGaugeConfigurationViewModel viewModel)
        : this(viewModel, App.ErrorService!)
    {
    }

    /// <summary>
    /// The one-argument overload needs App.ErrorService to be set. The base constructor runs first,
    /// so BindingContext and the settings rows already exist when InitializeComponent loads the
    /// XAML.
    /// </summary>
    public GraphGaugeConfigurationPage(GraphGaugeConfigurationViewModel viewModel, IErrorService errorService)
        : base(viewModel, errorService) => InitializeComponent();
}
