/*
 * Empty marker interfaces for the units, vehicle and adapter onboarding view models.
 */
namespace OCTech.Mvvm.ViewModels.Setup;

public interface IOnboardingUnitsViewModel
{
}

public interface IOnboardingVehicleViewModel
{
}

public interface IOnboardingAdaptersViewModel
{
}
