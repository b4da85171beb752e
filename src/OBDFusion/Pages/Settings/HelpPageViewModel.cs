/*
 * Lists help topics grouped by category and opens a chosen topic on the help detail page. The
 * categories are read once, when the view model is built, from the default locale only, and
 * exposed unchanged through Categories.
 */
using OCTech.AppCore.Help;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Services;
using OCTech.Resources.Resources;

namespace OBDFusion.Pages.Settings;

public sealed class HelpPageViewModel(INavigationService navigationService, IErrorService errorService)
{
    private readonly INavigationService navigationService = navigationService;
    private readonly IErrorService errorService = errorService;
    /// <summary>
    /// The locale list holds only HelpFile.DefaultLocale and the second list is empty, so other
    /// languages are never loaded here.
    /// </summary>
    private readonly HelpFileCategory[] helpFiles = HelpFileCategory.GetTopicsFromLanguageFiles(Strings.HelpFileRoot, new string[] { HelpFile.DefaultLocale }, Array.Empty<string>());
    private AsyncRelayCommand<HelpTopic>? openHelpTopicCommand;

    public HelpFileCategory[] Categories => helpFiles;

    /// <summary>
    /// Built on first read and cached, so bindings share one command instance.
    /// </summary>
    public IAsyncRelayCommand<HelpTopic> OpenHelpTopicCommand => openHelpTopicCommand ??= new AsyncRelayCommand<HelpTopic>(
                 async topic =>
                 {
                     try
                     {
                         // A null topic finishes at once with no navigation. Otherwise FilePath is
                         // escaped so slashes or spaces survive inside the "topic=" query value.
                         await (topic switch
                         {
                             null => Task.CompletedTask,
                             _ => navigationService.NavigateToAsync(
                               route: nameof(HelpDetailPage),
                               action: $"topic={Uri.EscapeDataString(topic.FilePath)}",
                               animation: false),
                         });
                     }
                     catch (Exception ex)
                     {
                         // Navigation failures are stored rather than rethrown, so the command
                         // itself never faults.
                         errorService.LastException = ex;
                     }
                 });
}
