using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The help topics by category; a tap opens a topic.
/// </summary>
public sealed class HelpPage : ContentPage
{
    public HelpPage(HelpPageViewModel viewModel)
    {
        App.Services!.GetService<INavigationService>()?.RegisterRoute(nameof(HelpDetailPage), typeof(HelpDetailPage));
        Title = Strings.Help;
        var topics = new VerticalStackLayout { Padding = 16, Spacing = 8 };
        foreach (var category in viewModel.Categories)
        {
            topics.Add(new Label { Text = category.Name, FontAttributes = FontAttributes.Bold });
            foreach (var topic in category.Topics)
                topics.Add(new Button { Text = topic.Title, Command = viewModel.OpenHelpTopicCommand, CommandParameter = topic });
        }

        Content = new ScrollView { Content = topics };
    }
}

/// <summary>
/// One help topic: the text of its file, which the route's "topic" query names.
/// </summary>
public sealed class HelpDetailPage(string topic) : ContentPage
{
    protected override void OnAppearing()
    {
        base.OnAppearing();
        Title = Path.GetFileNameWithoutExtension(topic);
        Content = new ScrollView { Content = new Label { Text = File.ReadAllText(topic), Padding = 16 } };
    }
}
