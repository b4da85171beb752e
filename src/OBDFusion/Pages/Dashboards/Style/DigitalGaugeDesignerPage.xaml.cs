/*
 * Digital-gauge designer: the shared designer page with the generic GaugeFrameView in the bottom
 * frame, not a digital-specific one.
 */
using OCTech.OBD2.Protocol;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.MauiMvvm;
using OCTech.AppCore.Services;
 
namespace OBDFusion.Pages.Dashboards.Style;

public sealed class DigitalGaugeDesignerPage : GaugeDesignerPage
{
    /// <summary>
    /// Takes App.ErrorService and leaves the other five services null; the base GaugeDesignerPage
    /// constructor does not use them.
    /// </summary>
    public DigitalGaugeDesignerPage(DigitalGaugeDesignerViewModel vm)
        : this(vm, App.ErrorService!, null!, null!, null!, null!, null!)
    {
    }

    public DigitalGaugeDesignerPage(DigitalGaugeDesignerViewModel vm, IErrorService errorService,IPidServices pidServices,IPidFilterServices filterServices,ISnackbarDisplayer snackbarDisplayer,IGaugeService gaugeService,ICacheFCaches cacheFcache)
                : base(vm, errorService, pidServices, filterServices, snackbarDisplayer, gaugeService, cacheFcache)
    {
        SelectedView = new GaugeFrameView();
		
	}

}
