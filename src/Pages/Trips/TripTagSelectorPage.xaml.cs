/*
 * Lets the user pick a trip tag from a grouped Syncfusion list. The constructor wires the list to
 * the view model's TripTagOptions and an item template, then attaches load and group
 * expand/collapse handlers. After a brief pause, the load handler removes the loading indicator,
 * and the group handlers call CheckUpdateMode. TearDown detaches those handlers.
 */
using System.Diagnostics;
using CommunityToolkit.Maui;
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OBDFusion.Resources;
using OBDFusion.Resources.Extensions;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Trips;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Toolkit.Popup;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripTagSelectorPage : ContentPage
{
	#region Constructor

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="tripTagSelectorViewModel">The view model.</param>
	/// <param name="navigationService">The navigation service.</param>
	public TripTagSelectorPage(
		TripTagSelectorViewModel tripTagSelectorViewModel, INavigationService navigationService
	)
	{
		// Supplies both the template's page colour and the screen density used for the row height.
		ColorService colorService = ColorService.Instance;

		_navigationService = navigationService;
		_tripTagSelectorViewModel = tripTagSelectorViewModel;
		_itemTemplateConverter = new RadioListItemTemplateConverter( navigationService, colorService.ProminentPageColor );

		// The view model keeps a reference back to this page.
		tripTagSelectorViewModel.StartPage = this;

		InitializeComponent();

		_listView.AllowGroupExpandCollapse = true;
		_listView.ItemsSource = tripTagSelectorViewModel.TripTagOptions;
		_listView.ViewMode = ViewMode.Grouping;
		_listView.LoadingIndicatorTemplate = new DataTemplate( () => new StandardLoadingIndicator() );
		_listView.Loaded += OnListViewLoaded;
		_listView.GroupExpandStateChanged += OnListGroupItemStateChanged;
		_listView.GroupCollapseStateChanged += OnListGroupItemStateChanged;
		_listView.ItemTemplate = _itemTemplateConverter.ItemTemplate;
		// Row height is the shared item height plus 10, scaled by the density factor; for example,
		// an item height of 40 with factor 1.5 gives (40 + 10) × 1.5 = 75.
		_listView.ItemSize = (Shared.ItemHeight + 10) * colorService.ScreenMetrics.DensityFactor.Heights;

		// Guards Last(), which throws on an empty collection.
		if ( tripTagSelectorViewModel.TripTagOptions.Count > 0 )
		{
			// Display the last option in the list, which should be the current configuration.
			_listView.ScrollTo( tripTagSelectorViewModel.TripTagOptions.Last() );
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Removes the three handlers attached in the constructor; nothing in this class calls it, so
	/// the owner must.
	/// </summary>
	internal void TearDown()
	{
		_listView.Loaded -= OnListViewLoaded;
		_listView.GroupExpandStateChanged -= OnListGroupItemStateChanged;
		_listView.GroupCollapseStateChanged -= OnListGroupItemStateChanged;
	}

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripTagSelectorPage ) );
	}

	#pragma warning disable IDE1006    // Naming Styles

	private async void OnListViewLoaded( object? sender, ListViewLoadedEventArgs e )
	{
		try
		{
			Window? window = Application.Current?.Windows.FirstOrDefault();

			if ( window == null )
			{
				return;
			}

			// The brief pause lets the list render before the loading indicator is removed, and
			// the removal is queued on the window's dispatcher.
			await Task.Delay( Shared.BriefPauseDuration ).WaitAsync( CancellationToken.None );

			window.Dispatcher.Dispatch(() => _listView.LoadingIndicatorTemplate = null );
		}
		catch ( Exception exception )
		{
			Debug.WriteLine( "StyledPopup: Failed to open popup: " + exception.Message );
		}
	}

	private async void OnListGroupItemStateChanged( object? sender, GroupStateChangedEventArgs args )
	{
		try
		{
			await Task.Delay( Shared.BriefPauseDuration ).WaitAsync( CancellationToken.None );
			// Expand and collapse share this handler, so each one leads to one CheckUpdateMode
			// call after the pause.
			CheckUpdateMode();
		}
		catch ( Exception exception )
		{
			Debug.WriteLine( "TripTagSelectorPage.OnListGroupItemStateChanged: " + exception.Message );
		}
	}

	#pragma warning restore IDE1006

	#endregion
}
