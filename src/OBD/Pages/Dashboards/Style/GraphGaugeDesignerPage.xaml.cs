using WelmeBex.OBD2.Protocol;
using WelmeBex.OBD2;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.Sounds;
using OBDFusion.MauiMvvm;
using WelmeBex.Graphing;
using WelmeBex.AppCore.Services;
using WelmeBex.Dashboards.Gauges;
using WelmeBex.AppCore.Primitives;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed class GraphGaugeDesignerPage : GaugeDesignerPage
{


	public GraphGaugeDesignerPage(GraphGaugeDesignerViewModel vm, IErrorService errorService, IPidServices pidServices, IPidFilterServices filterServices,ISnackbarDisplayer snackbarDisplayer, IGaugeService gaugeService, ICacheFCaches cacheFcache)
				:base(vm,errorService, pidServices, filterServices,snackbarDisplayer,gaugeService,cacheFcache)
	{
	}

	
}
