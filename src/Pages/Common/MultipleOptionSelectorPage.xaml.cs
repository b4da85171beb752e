/*
 * Builds a multi-select option list in code but keeps it off-screen until the page has appeared
 * and the view model has loaded its items. The constructor sets BindingContext and fills
 * page_items, then chains work onto _uiAvailable, which OnAppearing completes. The continuation
 * calls LoadItems with a callback that starts the shimmer, swaps Content to page_items and stops
 * the shimmer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using OCTech.AppCore.Extensions;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Selection;
using OCTech.Resources.Assets.Literals;
using IconSource = OCTech.AppCore.Resources.IconSource;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal")]
public sealed partial class MultipleOptionSelectorPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MultipleOptionSelectorPage(MultipleOptionSelectorViewModel viewModel, INavigationService navigationService)
    {
        _navigationService = navigationService;
        BindingContext = viewModel;

        InitializeComponent();

        // This runs only after the first OnAppearing. The page keeps its empty content until
        // LoadItems invokes the callback.
        GetUiAvailable().ContinueWith(__ => viewModel.LoadItems(_onUiAvailable: async () =>
            {
                await _navigationService.StartShimmerAsync();
                Content = page_items;
                await _navigationService.StopShimmerAsync();
            }
        ));
    }

    /// <summary>
    /// In the header grid, visibility depends on SelectableItems.Count passed through the
    /// converter.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
        var navigatingGridStyle = ConverterExtensions.GetFromResource<Style>("NavigatingGrid");
        var flatButtonStyle = ConverterExtensions.GetFromResource<Style>("FlatButton");
        var generatedLabel = new Label { Text = "Select an ECU" };
        generatedLabel.IsVisible = false;
        generatedLabel.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.MultipleOptionSelectorPage_NoOptionsText);
        generatedLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedLabel.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.MultipleOptionSelectorPage_NoOptionsText);
        var generatedGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            },
            Children =
            {
                new ActivityIndicator
                {
                    HeightRequest = 100,
                    WidthRequest = 100,
                    IsVisible = false
                }
            }
        };
        generatedGrid.SetRow(generatedGrid.Children[0], 0);
        var generatedLabel2 = new Label { Text = "Select an ECU" };
        generatedLabel2.SetBinding(Label.TextProperty, "Value.PageTitle");
        generatedGrid.Children.Add(generatedLabel);
        generatedGrid.Children.Add(generatedLabel2);
        generatedGrid.SetBinding(Grid.IsVisibleProperty, "SelectableItems.Count", BindingMode.Default, new SelectableItemsToBooleanValueConverter());
        generatedGrid.SetRow(generatedGrid.Children[1], 1);
        var generatedRefreshView = new RefreshView();
        generatedRefreshView.SetBinding(RefreshView.CommandProperty, "ReloadCommand");
        generatedRefreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        var generatedCollectionView = new CollectionView();
        generatedCollectionView.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.MultipleOptionSelectorPage_OptionsList);
        generatedCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedCollectionView.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.MultipleOptionSelectorPage_OptionsList);
        generatedCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "SelectableItems");
        generatedCollectionView.ItemTemplate = new DataTemplate(() =>
        {
            var itemGrid = new Grid
            {
                Padding = new Thickness(5),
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
            };
            var itemCheckBox = new CheckBox();
            Microsoft.Maui.Controls.Grid.SetRowSpan(itemCheckBox, 2);
            itemCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            itemCheckBox.SetBinding(AutomationIdProperty, "Name");
            var itemNameLabel = new Label { FontAttributes = FontAttributes.Bold };
            Microsoft.Maui.Controls.Grid.SetColumn(itemNameLabel, 1);
            itemNameLabel.SetBinding(Label.TextProperty, "Name");
            var itemDescriptionLabel = new Label();
            Microsoft.Maui.Controls.Grid.SetRow(itemDescriptionLabel, 1);
            Microsoft.Maui.Controls.Grid.SetColumn(itemDescriptionLabel, 1);
            itemDescriptionLabel.SetBinding(Label.TextProperty, "Description");
            itemGrid.Children.Add(itemCheckBox);
            itemGrid.Children.Add(itemNameLabel);
            itemGrid.Children.Add(itemDescriptionLabel);
            return itemGrid;
        });
        var emptyView = new Grid
        {
            Style = navigatingGridStyle,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto }
            },
            Children =
            {
                new Label { Text = "No options found" }
            }
        };
        emptyView.SetRow(emptyView.Children[0], 0);
        generatedCollectionView.EmptyView = emptyView;
        var footer = new Grid
        {
            Style = navigatingGridStyle,
            HeightRequest = 50,
            Margin = new Thickness(0, 5, 0, 0)
        };
        footer.Behaviors.Add(new SafeAreaMarginSetter()
        {
            EdgeFilter = [SafeAreaEdges.Bottom]
        });
        var generatedStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
        generatedStackLayout.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.MultipleOptionSelectorPage_ButtonPanel);
        generatedStackLayout.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedStackLayout.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.MultipleOptionSelectorPage_ButtonPanel);
        var generatedButton = new Button
        {
            Text = Texts.Buttons.SelectAll,
            ImageSource = IconSource.Create(MaterialSymbolsRounded.Record_voice_over, Colors.White, buttonFontSize: 15),
            Style = flatButtonStyle
        };
        generatedButton.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.MultipleOptionSelectorPage_SelectAllButton);
        generatedButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedButton.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.MultipleOptionSelectorPage_SelectAllButton);
        generatedButton.SetBinding(Button.CommandProperty, "MarkAllSelectedCommand");
        generatedStackLayout.Children.Add(generatedButton);
        var generatedButton2 = new Button
        {
            Text = Texts.Buttons.DeselectAll,
            ImageSource = IconSource.Create(MaterialSymbolsRounded.Record_voice_over, Colors.White, buttonFontSize: 15),
            Style = flatButtonStyle
        };
        generatedButton2.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.MultipleOptionSelectorPage_DeselectAllButton);
        generatedButton2.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedButton2.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.MultipleOptionSelectorPage_DeselectAllButton);
        generatedButton2.SetBinding(Button.CommandProperty, "UnmarkAllSelectedCommand");
        generatedStackLayout.Children.Add(generatedButton2);
        footer.Children.Add(generatedStackLayout);
        Microsoft.Maui.Controls.Grid.SetRow(generatedRefreshView, 1);
        Microsoft.Maui.Controls.Grid.SetRow(footer, 2);
        Microsoft.Maui.Controls.Grid.SetRow(generatedGrid, 0);
        page_items.Children.Add(generatedGrid);
        generatedRefreshView.Content = generatedCollectionView;
        page_items.Children.Add(generatedRefreshView);
        page_items.Children.Add(footer);
    }

    private readonly INavigationService _navigationService;
    /// <summary>
    /// Three rows: row 0 holds the header grid, row 1 the refreshable list, and row 2 the
    /// select-all and deselect-all footer.
    /// </summary>
    private readonly Grid page_items = new()
    {
        RowDefinitions =
        {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = GridLength.Auto }
        }
    };
    private readonly TaskCompletionSource _uiAvailable = new();

    private Task GetUiAvailable() => _uiAvailable.Task;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // TrySetResult lets every later appearance pass without effect, whereas SetResult would
        // throw on the second call.
        _uiAvailable.TrySetResult();
    }
}
