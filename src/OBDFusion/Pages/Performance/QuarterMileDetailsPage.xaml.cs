/*
 * Details page for a quarter-mile run that fills two grouped list views, one for distance
 * intervals and one for speed splits. Each list gets a single group built from the values of the
 * matching view model collection.
 */
using System.Collections.ObjectModel;
using OCTech.Mvvm.ViewModels.Performance;

namespace OBDFusion.Pages.Performance
{
    public sealed partial class QuarterMileDetailsPage : ContentPage
    {
        internal QuarterMileDetailsPage(QuarterMileDetailsViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;

            // Both sources are built only once, here, from the view model passed in.
            SetDistanceIntervals(viewModel);
            SetSpeedSplits(viewModel);
        }

        private void SetDistanceIntervals(QuarterMileDetailsViewModel viewModel)
        {
            // The distance list holds one group keyed "Distances" that wraps the values of the
            // view model's DistanceIntervals.
            var group = new Grouping<string, DistanceInterval>("Distances", viewModel.DistanceIntervals.Values);
            var groupList = new List<Grouping<string, DistanceInterval>>
            {
                group
            };
            QuarterMileDetailsDistanceIntervalsSfListView.ItemsSource = new ObservableCollection<Grouping<string, DistanceInterval>>(groupList);
        }

        private void SetSpeedSplits(QuarterMileDetailsViewModel viewModel)
        {
            // The splits list likewise holds one group keyed "Splits".
            var group = new Grouping<string, SpeedSplit>("Splits", viewModel.SpeedSplits.Values);
            var groupList = new List<Grouping<string, SpeedSplit>>
            {
                group
            };
            QuarterMileDetailsSpeedSplitsSfListView.ItemsSource = new ObservableCollection<Grouping<string, SpeedSplit>>(groupList);
        }
    }
}
