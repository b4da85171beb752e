/*
 * Shows GroupedRows as a grouped list whose headers show an image, a title and a description.
 * NameDetailsRowTemplateSelector gives each row one of three layouts: a folder image, an
 * aspect-fit image, or a default card holding an icon, the grouping name, the fixed name and the
 * fixed value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using OCTech.AppCore.Controls;
using OCTech.AppCore.Extensions;
using OCTech.Mvvm.Core.Layouts;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Resources.Assets.Literals;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "XAML - CX")]
public sealed partial class NameDetailsImageGroupedCollectionPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal NameDetailsImageGroupedCollectionPage(INameDetailsImageGroupedViewModel viewModel)
    {
        BindingContext = viewModel;

        InitializeComponent();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
        Content = new GroupedCollectionView
        {
            Margin = new Thickness(10, 0),
            HeightRequest = 500,
            Style = ConverterExtensions.GetFromResource<Style>("TransparentCollectionView"),
            Background = Brush.Transparent
        }.Invoke(delegate(GroupedCollectionView self)
        {
            self.SetBinding(ItemsView.ItemsSourceProperty, "GroupedRows");
            self.ItemTemplate = new NameDetailsRowTemplateSelector
            {
                FolderTemplate = new DataTemplate(() =>
                {
                    var generatedImage = new Image
                    {
                        HeightRequest = 150,
                        WidthRequest = 150,
                        Margin = new Thickness(100, 15, 0, 0),
                        MaximumHeightRequest = 150,
                        MaximumWidthRequest = 150
                    };
                    generatedImage.SetBinding(Image.SourceProperty, "Value.MainImageSource.Value");
                    return generatedImage;
                }),
                ImageTemplate = new DataTemplate(() =>
                {
                    var generatedImage = new Image
                        {
                            HeightRequest = 150,
                            WidthRequest = 150,
                            Margin = new Thickness(100, 15, 0, 0),
                            MaximumHeightRequest = 150,
                            MaximumWidthRequest = 150
                        }
                        .Invoke(delegate(Image self)
                        {
                            self.Aspect = Aspect.AspectFit;
                        });
                    generatedImage.Triggers.Add(new DataTrigger(typeof(Image))
                    {
                        Setters =
                        {
                            new Setter
                            {
                                Property = VisualElement.BackgroundColorProperty,
                                Value = Colors.Transparent
                            }
                        },
                        Binding = new Binding("Value.ImageData")
                    });
                    generatedImage.SetBinding(Image.SourceProperty, "Value.MainImageSource.Value");
                    return generatedImage;
                }),
                DefaultTemplate = new DataTemplate(() =>
                {
                    var frame = new Frame
                    {
                        Margin = new Thickness(3),
                        Padding = new Thickness(0),
                        HasShadow = true,
                        BackgroundColor = Colors.White,
                        Opacity = 0.8,
                        Content = new Grid
                        {
                            Margin = new Thickness(3),
                            Background = Colors.White,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition { Width = GridLength.Auto },
                                new ColumnDefinition { Width = GridLength.Star },
                                new ColumnDefinition { Width = GridLength.Auto }
                            },
                            RowDefinitions =
                            {
                                new RowDefinition { Height = GridLength.Auto },
                                new RowDefinition { Height = GridLength.Auto }
                            }
                        }
                    };
                    var generatedImage2 = new Image
                    {
                        Margin = new Thickness(0, 0, 3, 0),
                        HeightRequest = 30,
                        WidthRequest = 30
                    };
                    Microsoft.Maui.Controls.Grid.SetRow(generatedImage2, 0);
                    Microsoft.Maui.Controls.Grid.SetColumn(generatedImage2, 0);
                    Microsoft.Maui.Controls.Grid.SetRowSpan(generatedImage2, 2);
                    generatedImage2.SetBinding(Image.SourceProperty, "Value.MainImageSource.Value");
                    var generatedLabel = new Label
                    {
                        TextColor = (Color)new PidColorConverter().ConvertFromInvariantString("Primary"),
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold
                    };
                    Microsoft.Maui.Controls.Grid.SetRow(generatedLabel, 0);
                    Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel, 1);
                    Microsoft.Maui.Controls.Grid.SetColumnSpan(generatedLabel, 2);
                    generatedLabel.SetBinding(Label.TextProperty, "Value.GroupingName");
                    var generatedLabel2 = new Label
                    {
                        TextColor = (Color)new PidColorConverter().ConvertFromInvariantString("Primary"),
                        FontSize = 14
                    };
                    Microsoft.Maui.Controls.Grid.SetRow(generatedLabel2, 1);
                    Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel2, 1);
                    generatedLabel2.SetBinding(Label.TextProperty, "Value.FixedName");
                    var generatedLabel3 = new Label
                    {
                        TextColor = (Color)new PidColorConverter().ConvertFromInvariantString("Primary"),
                        FontSize = 14
                    };
                    Microsoft.Maui.Controls.Grid.SetRow(generatedLabel3, 1);
                    Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel3, 2);
                    generatedLabel3.SetBinding(Label.TextProperty, "Value.FixedValue");
                    var collection = ((Grid)frame.Content).Children;
                    collection.Add(generatedImage2);
                    collection.Add(generatedLabel);
                    collection.Add(generatedLabel2);
                    collection.Add(generatedLabel3);
                    return frame;
                })
            };
            self.GroupHeaderTemplate = new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Margin = new Thickness(6, 3, 6, 0),
                    Padding = new Thickness(0, 6, 0, 6),
                    Background = Colors.White,
                    HeightRequest = 90,
                    CornerRadius = 25,
                    Opacity = 0.8,
                    Content = new Grid
                    {
                        Padding = new Thickness(6, 0, 6, 0),
                        Margin = new Thickness(16, 0, 0, 0),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        }
                    }
                };
                var generatedImage = new Image
                {
                    WidthRequest = 75,
                    HeightRequest = 75,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                Microsoft.Maui.Controls.Grid.SetRow(generatedImage, 0);
                Microsoft.Maui.Controls.Grid.SetColumn(generatedImage, 0);
                Microsoft.Maui.Controls.Grid.SetRowSpan(generatedImage, 2);
                generatedImage.SetBinding(Image.SourceProperty, "Value.ImageSource.Value");
                var generatedLabel = new Label
                {
                    FontSize = 20,
                    TextColor = Colors.Black,
                    Margin = new Thickness(10, 0, 0, 0),
                    FontAttributes = FontAttributes.Bold
                };
                Microsoft.Maui.Controls.Grid.SetRow(generatedLabel, 0);
                Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel, 1);
                generatedLabel.SetBinding(Label.TextProperty, "Value.GroupHeader");
                var generatedLabel2 = new Label
                {
                    FontSize = 14,
                    TextColor = Colors.Black,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                Microsoft.Maui.Controls.Grid.SetRow(generatedLabel2, 1);
                Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel2, 1);
                generatedLabel2.SetBinding(Label.TextProperty, "Value.GroupDescription");
                var collection = ((Grid)frame.Content).Children;
                collection.Add(generatedImage);
                collection.Add(generatedLabel);
                collection.Add(generatedLabel2);
                return frame;
            });
            self.IsGroupingEnabled = true;
            self.HeightRequest = 500;
        });
    }
}
