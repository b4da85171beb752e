/*
 * Graph-gauge designer: the shared designer page with the graph-specific GraphGaugeAxisView,
 * rather than a frame view, in the bottom frame.
 */
using OCTech.OBD2.Protocol;
using OCTech.OBD2;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.MauiMvvm;
using OCTech.Graphing;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Gauges;
using OCTech.AppCore.Primitives;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed class GraphGaugeDesignerPage : GaugeDesignerPage
{


    /// <summary>
    /// Uses App.ErrorService and passes null for the other five services, which the base
    /// constructor ignores.
    /// </summary>
    public GraphGaugeDesignerPage(GraphGaugeDesignerViewModel vm)
        : this(vm, App.ErrorService!, null!, null!, null!, null!, null!)
    {
    }

	public GraphGaugeDesignerPage(GraphGaugeDesignerViewModel vm, IErrorService errorService, IPidServices pidServices, IPidFilterServices filterServices,ISnackbarDisplayer snackbarDisplayer, IGaugeService gaugeService, ICacheFCaches cacheFcache)
				:base(vm,errorService, pidServices, filterServices,snackbarDisplayer,gaugeService,cacheFcache)
	{
        // bottomFrame exists here because the base constructor already ran InitializeComponent.
        SelectedView = new GraphGaugeAxisView();
	}

	
}
