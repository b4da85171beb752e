using WelmeBex.AppCore;
using WelmeBex.AppCore.Services;
using WelmeBex.Resources;
using WelmeBex.Resources.Resx;
using WelmeBex.Utilities.Settings;
using OBDFusion.Resources.Resx;

namespace OBDFusion.Pages.Settings;

internal sealed class LanguagePreference : ListPreference<CultureSetting>
{
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  private static void Set(CultureSetting value, WelmeBex.Utilities.Settings.GeneralPreferences preferences, IDialogService dialogService)
  {
    if(value == WelmeBex.Resources.CultureSettingsManager.Supported[^1])
      dialogService.DisplayConfirmation(nameof(Strings), nameof(Strings.General_PleaseHelpTranslateTheApp), Strings.General_AreYouFluentInALanguageOtherThanEnglish, Strings.General_WouldYouLikeToHelpTranslateTheAppToLocale, CancellationToken.None).ContinueWith(c =>
      {
        if(c.IsCompletedSuccessfully && c.Result)
#if !UseLocalizationResourceManager
          WelmeBex.AppCore.Services.IDeviceManufacturerService.Instance.OpenURL("https://code.example/translations/Resources/Resx/Strings.cs");
#else
          WelmeBex.AppCore.Services.IDeviceManufacturerService.Instance.OpenURL("https://translate.example/project/app");
#endif

      });

    var loc = WelmeBex.Resources.CultureSettingsManager.GetLocale(value);
#if !UseLocalizationResourceManager
    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new(loc.Language);
#endif
    preferences.CurrentCulture = value;
    WelmeBex.AppCore.TaskUtils.SafeRun(() => App.Logger.LogInformation("CultureInfo changed to " + loc.Language));
  }
}
