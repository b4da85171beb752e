using WelmeBex.OBD2.Protocol;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.MauiMvvm;
using WelmeBex.AppCore.Services;
 
namespace OBDFusion.Pages.Dashboards.Style;

public sealed class ArcGaugeDesignerPage : GaugeDesignerPage
{
    public ArcGaugeDesignerPage(ArcGaugeDesignerViewModel vm, IErrorService errorService,IPidServices pidServices,IPidFilterServices filterServices,ISnackbarDisplayer snackbarDisplayer,IGaugeService gaugeService,ICacheFCaches cacheFcache)
                    : base(vm,errorService, pidServices, filterServices,snackbarDisplayer,gaugeService,cacheFcache)
    {
		
	}

}
