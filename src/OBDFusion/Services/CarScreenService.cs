using CarPlay;
using CommunityToolkit.Mvvm.Messaging;
using Foundation;
using OBDFusion.Pages.Settings.CarScreen;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.PIDs;
using OCTech.OBD2;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Type;
using OCTech.Utilities;
using OCTech.Utilities.Services;
using OCTech.Utilities.VehicleManagement;
using OCTech.AppCore.Services;
using OCTech.Utilities.Actions;

#if ANDROID
using Android;
#endif

namespace OBDFusion.Services
{

    public sealed class CarScreenService : BaseCarScreenService
    {
        readonly IDeviceInformationService deviceInformationService;
        readonly IPIDMonitor pidMonitor;
        readonly IFilePathService filePathService;
        readonly IEnhancedDiagnosticService enhancedDiagnosticService;
        readonly List<(CPListItem Row, int Index)> gridRows = [];
        readonly List<(CPListItem Row, int Index)> listRows = [];
        CarScreenConfiguration configuration;
        CarScreenLoggableItemConfiguration? chosenScreen;

        public CarScreenService(IVehicleManagementService vehicleManagementService, IEnhancedDiagnosticService enhancedDiagnosticService, IErrorService errorService,
            IMessenger messenger, IDeviceInformationService deviceInformationService, IPIDMonitor pidMonitor, IFilePathService filePathService)
            : base(vehicleManagementService, enhancedDiagnosticService, errorService, messenger)
        {
            this.deviceInformationService = deviceInformationService;
            this.pidMonitor = pidMonitor;
            this.filePathService = filePathService;
            this.enhancedDiagnosticService = enhancedDiagnosticService;
            Name = deviceInformationService.IsAndroid ? "Android Auto" : "CarPlay";
            IsSupported = deviceInformationService.IsiOS || deviceInformationService.IsAndroid;
            MaxNumberOfScreens = base.MaxNumberOfScreens;
            CarScreenConfiguration.Factory = () => new CarPlayConfiguration();
            Configuration = CarScreenConfiguration.LoadFromJsonFileAsync(vehicleManagementService, filePathService.CreatePreferencesFilePath()).Result ?? CreateNewConfiguration();
            IsConnectedChanged += (_, e) =>
            {
                if (e.Value)
                {
                    pidMonitor.Register(Configuration);
                }
                else
                {
                    pidMonitor.Unregister(Configuration);
                }
            };
            messenger.Register<UserInitiatedActionMessage>(this, (_, m) => Perform(m.Action, messenger));
        }

        public override string Name
        {
            get;
        }

        public override int MaxNumberOfScreens
        {
            get;
        }

        public override bool IsSupported
        {

            get;
        }

        public override CarScreenConfiguration Configuration
        {
            get => configuration;
            protected set
            {
                if (IsConnected && configuration != null)
                {
                    pidMonitor.Unregister(configuration);
                    pidMonitor.Register(value);
                }

                configuration = value;
            }
        }

        public override IReadOnlyList<CarScreenLoggableItemConfiguration> ItemConfigurations => Configuration.ItemConfigurations;

        public override CarScreenLoggableItemConfiguration? ActiveConfiguration => Configuration.LoggableItemConfiguration;

        public override bool IsCarPlayController => deviceInformationService.IsiOS;

        protected override CarScreenConfiguration CreateNewConfiguration()
        {
            var newConfiguration = new CarPlayConfiguration { VehiclePath = enhancedDiagnosticService.EnhancedDiagnostics?.VehiclePath ?? filePathService.CreatePreferencesFilePath() };
            var screen = newConfiguration.AddScreen("Screen 1");
            foreach (var pid in new[] { 0x0C, 0x0D, 0x05, 0x04 }.Select(id => StandardPIDs.Get(id)!))
            {
                _ = screen.AddCarScreenConfigurationItem(new PIDLoggableItem(pid.Name, pid, new NSTimer()));
            }

            return newConfiguration;
        }

        public override Task<CarScreenLoggableItemConfiguration> AddScreenConfiguration(string name) => Task.FromResult(Configuration.AddScreen(name));

        public override void RemoveScreen(CarScreenLoggableItemConfiguration screen) => Configuration.RemoveScreen(screen);

        public override void ClearAllScreens() => Configuration.ClearScreens();

        public override Task UpdateConfiguration(CarScreenLoggableItemConfiguration screen)
        {
            Configuration.Save();
            OnConfigurationReloaded();
            return Task.CompletedTask;
        }

        public override void SetConfiguration(CarScreenLoggableItemConfiguration screen)
        {
            Configuration.SetActiveScreen(screen);
            OnConfigurationReloaded();
        }

        public override CPListTemplate BuildGaugeGridTemplate()
        {
            gridRows.Clear();
            var items = ActiveItems();
            var rows = items.Chunk(2).Select((pair, row) =>
            {
                var item = new CPListItem(string.Join(" · ", pair.Select(i => i.Name)), null);
                gridRows.AddRange(pair.Select((_, column) => (item, row * 2 + column)));
                return item;
            }).ToArray();
            var template = new CPListTemplate(ActiveConfiguration?.Name, [new CPListSection(rows)]) { TabTitle = "Gauges" };
            RefreshRows();
            return template;
        }

        public override CPListTemplate BuildGaugeListTemplate()
        {
            listRows.Clear();
            var rows = ActiveItems().Select((i, index) =>
            {
                var item = new CPListItem(i.Name, null);
                listRows.Add((item, index));
                return item;
            }).ToArray();
            var template = new CPListTemplate(ActiveConfiguration?.Name, [new CPListSection(rows)]) { TabTitle = "List" };
            RefreshRows();
            return template;
        }

        public override CPListTemplate BuildTroubleCodesListTemplate() => new("Trouble Codes", []);

        public override CPGridTemplate BuildActionsTemplate(params CPGridButton[] buttons) => new("Actions", buttons) { TabTitle = "Actions" };

        public override IEnumerable<ICPListTemplateItem> BuildTroubleCodeListItems(TroubleCodeGroup codeGroup, bool showNoCodesItem)
        {
            var troubleCodes = Configuration.TroubleCodeConfiguration;
            var items = codeGroup.Codes
                .Where(c => c.Type == TroubleCodeType.Stored || (c.Type == TroubleCodeType.Pending && troubleCodes.ShowPendingCodes) || (c.Type == TroubleCodeType.Permanent && troubleCodes.ShowPermanentCodes))
                .Select(c => new CPListItem($"{c.Code} ({c.Type})", c.Description))
                .ToList();
            if (items.Count == 0 && showNoCodesItem)
            {
                items.Add(new CPListItem("No trouble codes", "The vehicle reported no trouble codes."));
            }

            return items;
        }

        public override void UpdatePidData(PIDResponse pidResponse)
        {
            (ActiveConfiguration as CarPlayLoggableItemConfiguration)?.SetPidResponse(pidResponse);
            RefreshRows();
        }

        public override void RemoveAnyInvalidOrStalePidData()
        {
            if (ActiveItems().Count(i => i.ClearIfOlderThan(TimeSpan.FromSeconds(5))) > 0)
            {
                RefreshRows();
            }
        }

        void Perform(CarScreenAction action, IMessenger messenger)
        {
            if (action == UserInitiatedAction.PauseResume)
            {
                pidMonitor.IsPaused = !pidMonitor.IsPaused;
                return;
            }

            var screens = Configuration.ItemConfigurations;
            if (action == UserInitiatedAction.BackNext && screens.Count > 0)
            {
                chosenScreen = screens[(screens.IndexOf(chosenScreen ?? ActiveConfiguration!) + 1) % screens.Count];
                if (Configuration.SingleOptionMode)
                {
                    messenger.Send(new AlertMessage(action.Title, chosenScreen.Name), nameof(AlertMessage));
                    return;
                }
            }

            if (chosenScreen != null && (action == UserInitiatedAction.BackNext || action == UserInitiatedAction.Select))
            {
                SetConfiguration(chosenScreen);
                chosenScreen = null;
            }
        }

        List<PIDLoggableItem> ActiveItems() => ActiveConfiguration?.LoggableItems.OfType<PIDLoggableItem>().ToList() ?? [];

        void RefreshRows()
        {
            var items = ActiveItems();
            var screenId = ActiveConfiguration?.Id ?? 0;
            string Value(int index) => index >= items.Count ? string.Empty
                : items[index].Response is { } response ? (AppSettings.GetShowUnitsButton(screenId, index) ? response.FormattedValue : response.Value.ToString("0.##"))
                : AppSettings.GetNoDataText(screenId, index);

            foreach (var group in gridRows.GroupBy(r => r.Row))
            {
                group.Key.SetDetailText(string.Join(" · ", group.Select(r => Value(r.Index))));
            }

            foreach (var (row, index) in listRows)
            {
                row.SetDetailText(Value(index));
            }
        }
    }
}
