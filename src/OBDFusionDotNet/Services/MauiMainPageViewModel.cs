namespace OBDFusion.Services;

using OCTech.AppCore.Services;
using OCTech.Mvvm.Interfaces;
using OCTech.Mvvm.ViewModels.Main;

public sealed class MauiMainPageViewModel : MainPageViewModel
{

}
