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

            SetDistanceIntervals(viewModel);
            SetSpeedSplits(viewModel);
        }

        private void SetDistanceIntervals(QuarterMileDetailsViewModel viewModel)
        {
            var grp1 = new Grouping<string, DistanceInterval>("Distances", viewModel.DistanceIntervals.Values);
            var groupList = new List<Grouping<string, DistanceInterval>>
            {
                grp1
            };
            QuarterMileDetailsDistanceIntervalsSfListView.ItemsSource = new ObservableCollection<Grouping<string, DistanceInterval>>(groupList);
        }

        private void SetSpeedSplits(QuarterMileDetailsViewModel viewModel)
        {
            var grp1 = new Grouping<string, SpeedSplit>("Splits", viewModel.SpeedSplits.Values);
            var groupList = new List<Grouping<string, SpeedSplit>>
            {
                grp1
            };
            QuarterMileDetailsSpeedSplitsSfListView.ItemsSource = new ObservableCollection<Grouping<string, SpeedSplit>>(groupList);
        }
    }
}
