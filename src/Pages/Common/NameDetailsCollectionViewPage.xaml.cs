/*
 * Shows the view model's Rows as a fixed-height list of white cards. Each card has a bold
 * GroupingName across the top, with FixedName beside FixedValue below it, and FixedValue is
 * truncated at the tail.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using OCTech.AppCore.Extensions;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Resources.Assets.Literals;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "XAML - CX")]
public sealed partial class NameDetailsCollectionViewPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public NameDetailsCollectionViewPage(NameDetailsCollectionViewModel viewModel)
    {
        BindingContext = viewModel;

        InitializeComponent();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
        Content = new CollectionView
        {
            Margin = new Thickness(10, 0),
            HeightRequest = 500,
            Style = ConverterExtensions.GetFromResource<Style>("TransparentCollectionView"),
            Background = Brush.Transparent
        }.Invoke(delegate(CollectionView self)
        {
            self.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.PidStatusPage_PidsList);
            self.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            self.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.PidStatusPage_PidsList);
            self.SetBinding(ItemsView.ItemsSourceProperty, "Rows");
            self.ItemTemplate = new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Content = new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                        Margin = new Thickness(3),
                        Background = Colors.White
                    },
                    BackgroundColor = Colors.White,
                    Margin = new Thickness(3),
                    Opacity = 0.8,
                    HasShadow = true
                };
                var generatedLabel = new Label
                {
                    TextColor = (Color)new PidColorConverter().ConvertFromInvariantString("Primary"),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                Microsoft.Maui.Controls.Grid.SetRow(generatedLabel, 0);
                Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel, 0);
                Microsoft.Maui.Controls.Grid.SetColumnSpan(generatedLabel, 2);
                generatedLabel.SetBinding(Label.TextProperty, "Value.GroupingName");
                var generatedLabel2 = new Label
                {
                    TextColor = (Color)new PidColorConverter().ConvertFromInvariantString("Primary"),
                    FontSize = 14
                };
                Microsoft.Maui.Controls.Grid.SetRow(generatedLabel2, 1);
                Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel2, 0);
                generatedLabel2.SetBinding(Label.TextProperty, "Value.FixedName");
                var generatedLabel3 = new Label
                {
                    TextColor = (Color)new PidColorConverter().ConvertFromInvariantString("Primary"),
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Microsoft.Maui.Controls.Grid.SetRow(generatedLabel3, 1);
                Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel3, 1);
                generatedLabel3.SetBinding(Label.TextProperty, "Value.FixedValue");
                var collection = ((Grid)frame.Content).Children;
                collection.Add(generatedLabel);
                collection.Add(generatedLabel2);
                collection.Add(generatedLabel3);
                return frame;
            });
            self.HeightRequest = 500;
        });
    }
}
