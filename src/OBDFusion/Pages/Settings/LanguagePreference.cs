using Microsoft.Extensions.Logging;
using OCTech.AppCore;
using OCTech.AppCore.Services;
using OCTech.Resources;
using OCTech.Resources.Resx;
using OCTech.Utilities.Settings;
using OBDFusion.Resources.Resx;

namespace OBDFusion.Pages.Settings;

internal sealed class LanguagePreference : ListPreference<CultureSetting>
{
  internal LanguagePreference(OCTech.Utilities.Settings.GeneralPreferences preferences, IDialogService dialogService)
    : base(Strings.Language, CultureSettingsManager.Supported, Enum.GetNames<CultureSetting>(), () => preferences.CurrentCulture, value => Set(value, preferences, dialogService))
  {
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private static void Set(CultureSetting value, OCTech.Utilities.Settings.GeneralPreferences preferences, IDialogService dialogService)
  {
    if(value == OCTech.Resources.CultureSettingsManager.Supported[^1])
      dialogService.DisplayConfirmation(nameof(Strings), nameof(Strings.General_PleaseHelpTranslateTheApp), Strings.General_AreYouFluentInALanguageOtherThanEnglish, Strings.General_WouldYouLikeToHelpTranslateTheAppToLocale, CancellationToken.None).ContinueWith(c =>
      {
        if(c.IsCompletedSuccessfully && c.Result)
#if !UseLocalizationResourceManager
          OCTech.AppCore.Services.IDeviceManufacturerService.Instance.OpenURL("https://code.example/translations/Resources/Resx/Strings.cs");
#else
          OCTech.AppCore.Services.IDeviceManufacturerService.Instance.OpenURL("https://translate.example/project/app");
#endif

      });

    var loc = OCTech.Resources.CultureSettingsManager.GetLocale(value);
#if !UseLocalizationResourceManager
    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new(loc.Language);
#endif
    preferences.CurrentCulture = value;
    OCTech.AppCore.TaskUtils.SafeRun(() => App.Logger.LogInformation("CultureInfo changed to " + loc.Language));
  }
}
