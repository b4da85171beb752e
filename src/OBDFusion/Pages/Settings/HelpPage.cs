using OCTech.AppCore.Help;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The help topics by category; a tap opens a topic.
/// </summary>
public sealed class HelpPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="HelpPage"/> class.
    /// </summary>
    public HelpPage(HelpPageViewModel viewModel)
    {
        Routing.RegisterRoute(nameof(HelpDetailPage), typeof(HelpDetailPage));
        Title = Strings.Help;
        BindingContext = viewModel;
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
/// One help topic: the text of its file.
/// </summary>
public sealed class HelpDetailPage : ContentPage
{
    private readonly Label text = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="HelpDetailPage"/> class.
    /// </summary>
    public HelpDetailPage() => Content = new ScrollView { Content = new VerticalStackLayout { Padding = 16, Children = { text } } };

    /// <summary>Sets the file of the topic shown, as the route's "topic" query gives it.</summary>
    public string Topic
    {
        set
        {
            var path = Uri.UnescapeDataString(value);
            Title = Path.GetFileNameWithoutExtension(path);
            text.Text = File.ReadAllText(path);
        }
    }
}
