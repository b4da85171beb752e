/*
 * Builds a single-choice option list and shows it only after the page first appears and the view
 * model's LoadItems invokes its callback. That callback starts the shimmer, swaps Content to
 * _pageItems and stops the shimmer. The list's SelectedItem is bound to the view model's
 * SelectedItem. The row checkboxes ignore input, so a tap selects the row and IsSelected only
 * reflects the state.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;
using OCTech.AppCore.Extensions;
using OCTech.AppCore.Resources;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Selection;
using OCTech.Resources.Assets.Literals;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Maintainability", "CA1515:Consider making public types internal")]
public sealed partial class SingleOptionSelectorPage : ContentPage
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SingleOptionSelectorPage(SingleOptionSelectorViewModel viewModel, INavigationService navigationService)
    {
        _navigationService = navigationService;
        BindingContext = viewModel;
        

        InitializeComponent();

        // This continuation waits on _uiAvailable, which completes in OnAppearing.
        GetUiAvailable().ContinueWith(__ => viewModel.LoadItems(_onUiAvailable: async _ =>
        {
            await _navigationService.StartShimmerAsync();
            Content = _pageItems;
            await _navigationService.StopShimmerAsync();
        }));
    }

    /// <summary>
    /// Detaches the view model's SelectedItemChanged callback. It assumes BindingContext is still
    /// the SingleOptionSelectorViewModel given to the constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void TearDown()
    {
        ((SingleOptionSelectorViewModel)BindingContext).SelectedItemChanged = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
        var generatedLabel = new Label { Text = "Select an ECU" };
        generatedLabel.IsVisible = false;
        generatedLabel.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SingleOptionSelectorPage_NoOptionsText);
        generatedLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedLabel.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SingleOptionSelectorPage_NoOptionsText);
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
        var generatedCollectionView = new CollectionView();
        generatedCollectionView.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SingleOptionSelectorPage_OptionsList);
        generatedCollectionView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedCollectionView.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SingleOptionSelectorPage_OptionsList);
        generatedCollectionView.ItemTemplate = new DataTemplate(() =>
        {
            var itemGrid = new Grid
            {
                Padding = new Thickness(5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var itemNameLabel = new Label { FontAttributes = FontAttributes.Bold };
            itemNameLabel.SetBinding(Label.TextProperty, "Name");
            var itemDescriptionLabel = new Label();
            Microsoft.Maui.Controls.Grid.SetRow(itemDescriptionLabel, 1);
            itemDescriptionLabel.SetBinding(Label.TextProperty, "Description");
            var itemCheckBox = new CheckBox { InputTransparent = true };
            Microsoft.Maui.Controls.Grid.SetColumn(itemCheckBox, 1);
            Microsoft.Maui.Controls.Grid.SetRowSpan(itemCheckBox, 2);
            itemCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            itemGrid.Children.Add(itemNameLabel);
            itemGrid.Children.Add(itemDescriptionLabel);
            itemGrid.Children.Add(itemCheckBox);
            return itemGrid;
        });
        generatedCollectionView.SelectionMode = SelectionMode.Single;
        generatedCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "SelectableItems");
        generatedCollectionView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedItem");
        generatedCollectionView.SetBinding(VisualElement.IsVisibleProperty, "SelectableItems.Count", BindingMode.Default, new SelectableItemsToBooleanValueConverter());
        var footer = new Grid
        {
            Style = ConverterExtensions.GetFromResource<Style>("NavigatingGrid"),
            Margin = new Thickness(0, 10, 0, 0),
            HeightRequest = 50
        };
        footer.Behaviors.Add(new SafeAreaMarginSetter
        {
            EdgeFilter = [SafeAreaEdges.Bottom]
        });
        footer.SetBinding(View.MarginProperty, "Value.ButtonPanelMargin");
        var generatedButton = new Button
        {
            ImageSource = IconSource.Create(MaterialSymbolsRounded.Cancel, Colors.White, buttonFontSize: 15),
            Text = Texts.Buttons.Cancel,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(3, 0)
        };
        generatedButton.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.SingleOptionSelectorPage_CancelButton);
        generatedButton.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        generatedButton.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.SingleOptionSelectorPage_CancelButton);
        generatedButton.SetBinding(Button.CommandProperty, "CancelSelectionCommand");
        footer.Add(generatedButton);
        Microsoft.Maui.Controls.Grid.SetRow(generatedCollectionView, 1);
        Microsoft.Maui.Controls.Grid.SetRow(footer, 2);
        
        Microsoft.Maui.Controls.Grid.SetRow(generatedGrid, 0);
        _pageItems.Children.Add(generatedGrid);
        _pageItems.Children.Add(generatedCollectionView);
        _pageItems.Children.Add(footer);
    }

    private readonly INavigationService _navigationService;
    private readonly Grid _pageItems = new();
    private readonly TaskCompletionSource _uiAvailable = new();

    private Task GetUiAvailable() => _uiAvailable.Task;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // TrySetResult keeps later appearances from throwing once the task is already complete.
        _uiAvailable.TrySetResult();
    }
}
