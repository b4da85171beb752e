namespace OBDFusion.Pages.Settings;

/// <summary>
/// The help topics by category; a tap opens a topic.
/// </summary>
public sealed class HelpPage : ContentPage
{
    public HelpPage(HelpPageViewModel viewModel)
    {
        Routing.RegisterRoute(nameof(HelpDetailPage), typeof(HelpDetailPage));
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
public sealed class HelpDetailPage : ContentPage
{
    public string Topic
    {
        set
        {
            var path = Uri.UnescapeDataString(value);
            Title = Path.GetFileNameWithoutExtension(path);
            Content = new ScrollView { Content = new Label { Text = File.ReadAllText(path), Padding = 16 } };
        }
    }
}
