/*
 * Map-gauge designer: the shared designer page with a MapGaugeFrameView in the bottom frame, bound
 * to the view model's FrameViewModel rather than to the page's view model.
 */
using OCTech.OBD2.Protocol;
using OCTech.OBD2;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.MauiMvvm;
using OCTech.AppCore.Services;
using OCTech.AppCore.Primitives;
using OCTech.Dashboards.Gauges;
using OCTech.OBD2.Simulations;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed class MapGaugeDesignerPage : GaugeDesignerPage
{
   
    /// <summary>
    /// Delegates with App.ErrorService and null for the other five services.
    /// </summary>
    public MapGaugeDesignerPage(MapGaugeDesignerViewModel vm)
        : this(vm, App.ErrorService!, null!, null!, null!, null!, null!)
    {
    }

    public MapGaugeDesignerPage(MapGaugeDesignerViewModel vm, IErrorService errorService, IPidServices pidServices, IPidFilterServices filterServices,ISnackbarDisplayer snackbarDisplayer, IGaugeService gaugeService, ICacheFCaches cacheFcache)
                : base(vm,errorService, pidServices, filterServices, snackbarDisplayer, gaugeService, cacheFcache)
    {
        // Unlike the other designers' panels, this frame view takes its own view model.
        SelectedView = new MapGaugeFrameView(vm.FrameViewModel);
		
	}

}
