using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using OCTech.AppCore.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using OCTech.AppCore.Extensions;
using OCTech.Resources.Assets.Literals;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal")]
public sealed partial class TermsOfUsePage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TermsOfUsePage(TermsOfUseViewModel viewModel)
    {
        BindingContext = viewModel;
        NavigationPage.SetHasNavigationBar(this, false);

#if IOS
        On<iOS>().SetSafeAreaInsets(new Thickness(0, 45, 0, 0));
#endif

        InitializeComponent();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnAppearing()
    {
        base.OnAppearing();

        Title = "Terms of Use";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
        var textButtonStyle = ConverterExtensions.GetFromResource<Style>("TextButton");
        Content = new VerticalStackLayout
        {
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center,
            Children =
            {
                new Label
                {
                    Text = "You must read, acknowledge and acceptance these requirements to use OBDFusion.",
                    HorizontalOptions = LayoutOptions.Center
                },
                new ScrollView
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Content = new Grid
                    {
                        Style = textButtonStyle,
                        Margin = new Thickness(5, 0, 0, 5),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        RowDefinitions =
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto }
                        }
                    }.Invoke(delegate(Grid self)
                    {
                        self.Behaviors.Add(new SafeAreaMarginSetter());
                        var generatedLabel = new Label
                        {
                            FontSize = 15,
                            Margin = new Thickness(0, 0, 15, 0)
                        };
                        Microsoft.Maui.Controls.Grid.SetRow(generatedLabel, 0);
                        Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel, 0);
                        generatedLabel.SetBinding(Label.TextProperty, "Value.TermsOfUse");
                        var generatedLabel2 = new Label
                        {
                            FontSize = 16,
                            Margin = new Thickness(0, 20, 15, 5),
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.Center
                        };
                        Microsoft.Maui.Controls.Grid.SetRow(generatedLabel2, 2);
                        Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel2, 0);
                        generatedLabel2.SetBinding(VisualElement.IsVisibleProperty, "Value.PolicyIsVisible");
                        generatedLabel2.SetBinding(Label.TextProperty, "Value.PolicyTitle");
                        var generatedLabel3 = new Label
                        {
                            FontSize = 15,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 0, 15, 0)
                        };
                        Microsoft.Maui.Controls.Grid.SetRow(generatedLabel3, 3);
                        Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel3, 0);
                        generatedLabel3.SetBinding(Label.TextProperty, "Value.PolicyLine1");
                        var generatedLabel4 = new Label
                        {
                            FontSize = 15,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 0, 15, 0)
                        };
                        Microsoft.Maui.Controls.Grid.SetRow(generatedLabel4, 4);
                        Microsoft.Maui.Controls.Grid.SetColumn(generatedLabel4, 0);
                        generatedLabel4.SetBinding(VisualElement.IsVisibleProperty, "Value.PolicyLine2Visible");
                        generatedLabel4.SetBinding(Label.TextProperty, "Value.PolicyLine2");
                        var collection = self.Children;
                        collection.Add(generatedLabel);
                        collection.Add(generatedLabel2);
                        collection.Add(generatedLabel3);
                        collection.Add(generatedLabel4);
                    })
                },
                new Grid
                {
                    Style = ConverterExtensions.GetFromResource<Style>("FitAndCenterStyle"),
                    Margin = new Thickness(10, 15, 10, 0),
                    Behaviors =
                    {
                        new SafeAreaMarginSetter
                        {
                            EdgeFilter = [SafeAreaEdges.Bottom]
                        }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    Children =
                    {
                        new Button
                        {
                            Style = textButtonStyle,
                            HorizontalOptions = LayoutOptions.Start,
                            BackgroundColor = Colors.IndianRed
                        }.Invoke(delegate(Button self)
                        {
                            Microsoft.Maui.Controls.Grid.SetRow(self, 0);
                            Microsoft.Maui.Controls.Grid.SetColumn(self, 0);
                            self.SetBinding(VisualElement.IsVisibleProperty, "Value.ShowRefuseButton");
                            self.SetBinding(Button.CommandProperty, "Value.RefuseCommand");
                            self.Text = Literals.Buttons.RefuseButtonText;
                            self.BackgroundColor = Colors.IndianRed;
                        }),
                        new Button
                        {
                            Text = Literals.Buttons.PrivacyPolicyUrlText,
                            Style = textButtonStyle,
                            Margin = new Thickness(0, 0, 5, 0)
                        }.Invoke(delegate(Button self)
                        {
                            Microsoft.Maui.Controls.Grid.SetRow(self, 0);
                            Microsoft.Maui.Controls.Grid.SetColumn(self, 1);
                            self.SetBinding(VisualElement.IsVisibleProperty, "Value.PolicyIsVisible");
                            self.Command = new Command(OnPrivacyPolicyButtonTapped);
                        }),
                        new Button
                        {
                            Style = textButtonStyle,
                            Text = Literals.Buttons.AcceptButtonText,
                            BackgroundColor = Colors.MediumSeaGreen,
                            HorizontalOptions = LayoutOptions.End
                        }.Invoke(delegate(Button self)
                        {
                            Microsoft.Maui.Controls.Grid.SetRow(self, 0);
                            Microsoft.Maui.Controls.Grid.SetColumn(self, 2);
                            self.SetBinding(VisualElement.IsVisibleProperty, "Value.ShowAcceptButton");
                            self.SetBinding(Button.CommandProperty, "Value.AcceptCommand");
                        })
                    }
                }
            }
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnPrivacyPolicyButtonTapped()
    {
        await Browser.OpenAsync(Literals.Urls.PrivacyPolicyUrl, BrowserLaunchMode.SystemPreferred);
    }
}
