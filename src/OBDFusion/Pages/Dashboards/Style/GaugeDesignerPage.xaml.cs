/*
 * Shared gauge designer page that the arc, clock, compass, digital, graph and map designers extend
 * by setting SelectedView. It hands previewView to the view model as the preview gauge, and each
 * of its four tabs switches on exactly one CanShow flag on the view model. A NewStyleApplied event
 * from the view model pops the page.
 */
using OBDFusion.Views;
using OCTech.OBD2.Protocol;
using OCTech.OBD2;
using OCTech.Mvvm.ViewModels;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OBDFusion.Interfaces;
using OBDFusion.Pages.Common;
using OBDFusion.MauiMvvm;
using OCTech.AppCore.Services;
using OCTech.AppCore.Primitives;
using OCTech.Dashboards.Gauges;



namespace OBDFusion.Pages.Dashboards.Style;

public partial class GaugeDesignerPage : LifecycleContentPage
{
	

	/// <summary>
	/// Write-only; it swaps bottomFrame's content, so it works only after InitializeComponent has
	/// created bottomFrame.
	/// </summary>
	public Microsoft.Maui.Controls.View SelectedView { set => bottomFrame.Content = value; }


	public GaugeDesignerPage(ICanSimulationNextSequencerViewModel vm, IErrorService errorService)
		: this(vm, errorService, null!, null!, null!, null!, null!)
	{
	}

	/// <summary>
	/// Casts BindingContext on each access and throws InvalidCastException if vm is not a
	/// GaugeDesignerViewModel.
	/// </summary>
	protected GaugeDesignerViewModel ViewModel => (GaugeDesignerViewModel)BindingContext;

	public GaugeDesignerPage(ICanSimulationNextSequencerViewModel vm, IErrorService errorService, IPidServices pidServices,IPidFilterServices filterServices, ISnackbarDisplayer snackbarDisplayer,IGaugeService gaugeService, ICacheFCaches cacheFCache)
				: base(vm,errorService)
	{
		// Set before InitializeComponent so the XAML bindings start against vm, and before the
		// ViewModel getter is used below.
		BindingContext = vm;
		InitializeComponent();
		// The tab order must match the indices 0 to 3 handled in
		// SegmentedView_SelectedSegmentChanged.
		segmentedView.ItemsSource = new[] { "Value", "Warning", "Range", "Axis" }.Select(name => new SegmentViewItem { Name = name }).ToList();
		ViewModel.PreviewGauge = previewView;
		setViewOrientation();
		this.SizeChanged += GaugeDesignerPage_SizeChanged;
		segmentedView.SelectedSegmentChanged += SegmentedView_SelectedSegmentChanged; ;
		selectFirstView();
	}
	
	private void setViewOrientation()
	{
		bottomFrame.VerticalOptions = LayoutOptions.Fill;
		bottomFrame.HorizontalOptions = LayoutOptions.Fill;
	}

	private void selectFirstView()
	{
		ViewModel.CanShowValueFrameView = true;
		ViewModel.CanShowWarningView = false;
		ViewModel.CanShowRangeView = false;
		ViewModel.CanShowAxisView = false;
	}

	private void SegmentedView_SelectedSegmentChanged(object sender, SelectedSegmentChangedEventArgs e)
	{
		ViewModel.CanShowValueFrameView=false;
		ViewModel.CanShowWarningView = false;
		ViewModel.CanShowRangeView = false;
		ViewModel.CanShowAxisView = false;
		// Any index outside 0 to 3 leaves all four views hidden.
		switch(e.SelectedIndex)
		{
			case 0:
				ViewModel.CanShowValueFrameView = true;
				break;
			case 1: 
				ViewModel.CanShowWarningView = true;
				break;
			case 2:
				ViewModel.CanShowRangeView = true;
				break;
			case 3:
				ViewModel.CanShowAxisView = true;
				break;
		}
	}

	private void GaugeDesignerPage_SizeChanged(object sender, EventArgs e)
	{
		setViewOrientation();
	}


	protected sealed override void OnAppearing()
	{
		base.OnAppearing();
		// Removing the handler first keeps repeated OnAppearing calls from stacking handlers;
		// removing a handler that is not attached does nothing.
		ViewModel.NewStyleApplied-=ViewModel_NewStyleApplied;
		ViewModel.NewStyleApplied+=ViewModel_NewStyleApplied;
	}

	private void ViewModel_NewStyleApplied(object sender, EventArgs e)
	{
Navigation.PopAsync();
	}
}
