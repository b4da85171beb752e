using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Logs;

/// <summary>
/// Root container page presenting the logs tabbed experience.
/// </summary>
public sealed class LogsPage : StyledTabbedPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LogsPage"/> class hosting the three log tabs.
    /// </summary>
    /// <param name="graphsPage">Tab page displaying graphical views of log data.</param>
    /// <param name="logFilesPage">Tab page allowing users to browse log files.</param>
    /// <param name="messagesPage">Tab page showing messages.</param>
    public LogsPage(GraphsPage graphsPage, LogFilesPage logFilesPage, MessagesPage messagesPage)
    {
        Title = "Logs";
        // Tabs appear in the order they are added, so log files come first even though graphs is
        // the first constructor parameter.
        Children.Add(logFilesPage);
        Children.Add(graphsPage);        
        Children.Add(messagesPage);
    }
}
