using WelmeBex.OBD2.Protocol;
using WelmeBex.OBD2;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.MauiMvvm;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Primitives;
using WelmeBex.Dashboards.Gauges;
using WelmeBex.OBD2.Simulations;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed class MapGaugeDesignerPage : GaugeDesignerPage
{
   
    public MapGaugeDesignerPage(MapGaugeDesignerViewModel vm, IErrorService errorService, IPidServices pidServices, IPidFilterServices filterServices,ISnackbarDisplayer snackbarDisplayer, IGaugeService gaugeService, ICacheFCaches cacheFcache)
                : base(vm,errorService, pidServices, filterServices, snackbarDisplayer, gaugeService, cacheFcache)
    {
		
	}

}
