/*
 * Builds a scrollable page for a SimpleListViewModel. It has an optional header image and title,
 * an empty-list label, a refreshable Items list, and a footer with Cancel, error text and
 * select-all buttons, each shown according to view-model flags.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using OCTech.AppCore.Extensions;
using OCTech.AppCore.Resources;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Resources.Assets.Literals;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "XAML.")]
public sealed partial class SimpleListViewPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SimpleListViewPage(SimpleListViewModel viewModel, bool showCancel)
    {
        // Must be set before InitializeComponent, which reads it once to show or hide Cancel.
        _showCancel = showCancel;

        BindingContext = viewModel;

        InitializeComponent();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
        var navigatingGridStyle = ConverterExtensions.GetFromResource<Style>("NavigatingGrid");
        var flatButtonStyle = ConverterExtensions.GetFromResource<Style>("FlatButton");
        var labelHeaderStyle = ConverterExtensions.GetFromResource<Style>("LabelHeaderStyle");
        Content = new ScrollView().Invoke(delegate(ScrollView scrollView)
        {
            scrollView.Behaviors.Add(new SafeAreaMarginSetter
            {
                EdgeFilter = [SafeAreaEdges.Bottom]
            });
            var generatedGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            generatedGrid.SetBinding(Grid.StyleProperty, "ListViewStyle");
            var generatedStackLayout = new StackLayout { Spacing = 0 };
            Microsoft.Maui.Controls.Grid.SetRow(generatedStackLayout, 0);
            generatedStackLayout.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
            generatedStackLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowHeader");
            var generatedImage = new Image
            {
                HeightRequest = 100,
                WidthRequest = 100,
                Margin = new Thickness(0, 5, 0, 5)
            };
            generatedImage.SetBinding(Image.SourceProperty, "HeaderImageSource");
            generatedImage.SetBinding(VisualElement.IsVisibleProperty, "ShowHeaderImage");
            var generatedLabel = new Label
            {
                Style = navigatingGridStyle,
                Margin = new Thickness(5)
            };
            generatedLabel.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_TitleLabel);
            generatedLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedLabel.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_TitleLabel);
            generatedLabel.SetBinding(Label.TextProperty, "Title");
            generatedLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowHeader");
            generatedStackLayout.Children.Add(generatedImage);
            generatedStackLayout.Children.Add(generatedLabel);
            var generatedLabel2 = new Label { Style = navigatingGridStyle };
            generatedLabel2.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_NoOptionsText);
            generatedLabel2.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedLabel2.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_NoOptionsText);
            Microsoft.Maui.Controls.Grid.SetRow(generatedLabel2, 1);
            generatedLabel2.SetBinding(VisualElement.IsVisibleProperty, "ListViewEmpty");
            var generatedRefreshView = new RefreshView();
            Microsoft.Maui.Controls.Grid.SetRow(generatedRefreshView, 2);
            generatedRefreshView.SetBinding(RefreshView.CommandProperty, "ReloadCommand");
            var generatedCollectionView = new CollectionView();
            generatedCollectionView.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_OptionsList);
            generatedCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedCollectionView.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_OptionsList);
            generatedCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "Items");
            var generatedStackLayout2 = new VerticalStackLayout
            {
                Style = navigatingGridStyle,
                Margin = new Thickness(5)
            };
            generatedStackLayout2.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_ButtonPanel);
            generatedStackLayout2.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedStackLayout2.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_ButtonPanel);
            Microsoft.Maui.Controls.Grid.SetRow(generatedStackLayout2, 3);
            generatedStackLayout2.SetBinding(VisualElement.IsVisibleProperty, "ShowFooter");
            var generatedButton = new Button
            {
                Text = "Cancel",
                ImageSource = IconSource.Create(MaterialSymbolsRounded.Cancel, Colors.White, buttonFontSize: 15),
                Style = flatButtonStyle
            };
            generatedButton.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_CancelButton);
            generatedButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedButton.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_CancelButton);
            generatedButton.SetBinding(Button.CommandProperty, "CancelSelectionCommand");
            generatedButton.IsVisible = _showCancel;
            generatedStackLayout2.Children.Add(generatedButton);
            var generatedLabel3 = new Label
            {
                Style = labelHeaderStyle,
                BackgroundColor = Colors.Red
            };
            generatedLabel3.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_ErrorLabel);
            generatedLabel3.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedLabel3.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_ErrorLabel);
            generatedLabel3.SetBinding(Label.TextProperty, "Errortext");
            generatedLabel3.SetBinding(VisualElement.IsVisibleProperty, "ShowFooter");
            generatedStackLayout2.Children.Add(generatedLabel3);
            var generatedStackLayout3 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            generatedStackLayout3.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_ButtonPanel);
            generatedStackLayout3.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedStackLayout3.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_ButtonPanel);
            var generatedButton2 = new Button
            {
                Text = Literals.Buttons.SelectAll,
                ImageSource = IconSource.Create(MaterialSymbolsRounded.Select_all, Colors.White, buttonFontSize: 15),
                Style = flatButtonStyle
            };
            generatedButton2.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_SelectAllButton);
            generatedButton2.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedButton2.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_SelectAllButton);
            generatedButton2.SetBinding(Button.CommandProperty, "MarkAllSelectedCommand");
            generatedButton2.SetBinding(VisualElement.IsVisibleProperty, "ShowSelectAll");
            generatedStackLayout3.Children.Add(generatedButton2);
            var generatedButton3 = new Button
            {
                Text = Literals.Buttons.DeselectAll,
                ImageSource = IconSource.Create(MaterialSymbolsRounded.Deselect, Colors.White, buttonFontSize: 15),
                Style = flatButtonStyle
            };
            generatedButton3.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SimpleListViewPage_DeselectAllButton);
            generatedButton3.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            generatedButton3.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SimpleListViewPage_DeselectAllButton);
            generatedButton3.SetBinding(Button.CommandProperty, "UnmarkAllSelectedCommand");
            generatedButton3.SetBinding(VisualElement.IsVisibleProperty, "ShowSelectAll");
            generatedStackLayout3.Children.Add(generatedButton3);
            generatedStackLayout2.Children.Add(generatedStackLayout3);
            generatedGrid.Children.Add(generatedStackLayout);
            generatedGrid.Children.Add(generatedLabel2);
            generatedGrid.Children.Add(generatedRefreshView);
            generatedGrid.Children.Add(generatedStackLayout2);
            generatedRefreshView.Content = generatedCollectionView;
            scrollView.Content = generatedGrid;
        });
    }

    private readonly bool _showCancel;
}
