/*
 * Delta speed display that resolves its view model from the static service provider, because its
 * constructor takes no arguments.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.Mvvm.ViewModels.Performance;
using OBDFusion.Services;

namespace OBDFusion.Pages.Performance;

public sealed partial class DeltaSpeedView : ContentView
{
	public DeltaSpeedView()
	{
		InitializeComponent();
		BindingContext = StaticServiceProvider.Services!.GetRequiredService<DeltaSpeedViewModel>();
    }

}
