namespace OCTech.Mvvm.ViewModels.Setup;

/// <summary>The onboarding step that picks the units.</summary>
public interface IOnboardingUnitsViewModel
{
}

/// <summary>The onboarding step that adds the vehicle.</summary>
public interface IOnboardingVehicleViewModel
{
}

/// <summary>The onboarding step that picks the adapter.</summary>
public interface IOnboardingAdaptersViewModel
{
}
