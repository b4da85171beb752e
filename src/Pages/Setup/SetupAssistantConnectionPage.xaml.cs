/*
 * Setup step where the user chooses how to connect and through which adapter. InitializeComponent
 * loads the markup and binds each row to a view model property. It also adds a test command and a
 * handler that retitles ConnectionDutyLabel when ConnectionDuty changes. While the page is
 * visible, it listens to the view model directly and copies the instruction state into
 * StateContainer and the instruction texts into the two banner labels.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Layouts;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Factories;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Resources;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.Resources.Constants;
using System.ComponentModel;

namespace OBDFusion.Pages.Setup
{
    public sealed partial class SetupAssistantConnectionPage : NextSequencerContentPage
    {
        /// <summary>
        /// Casts the interface to the concrete view model; any other implementation throws
        /// InvalidCastException here.
        /// </summary>
        public SetupAssistantConnectionPage(IOnboardingVehicleViewModel viewModel)
            : this((SetupAssistantConnectionViewModel)viewModel)
        {
        }

        /// <summary>
        /// Marks this constructor as the one ActivatorUtilities uses when the service provider
        /// creates the page.
        /// </summary>
        [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
        public SetupAssistantConnectionPage(SetupAssistantConnectionViewModel viewModel)
            : base(viewModel, App.ErrorService!, false) => InitializeComponent();

        object? _dataContext => BindingContext;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Wire model → view on each appearance
            if (_dataContext is SetupAssistantConnectionViewModel vm)
            {
                // Paired with the removal in OnDisappearing, so the page holds one subscription
                // only while it is shown.
                vm.PropertyChanged += ConnectionViewModel_PropertyChanged;

                // Flush immediately in case the model already started before the page appeared
                ConnectionViewModel_PropertyChanged(vm, new PropertyChangedEventArgs(nameof(SetupAssistantConnectionViewModel.ConnectionInstructionState)));
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_dataContext is SetupAssistantConnectionViewModel vm)
                vm.PropertyChanged -= ConnectionViewModel_PropertyChanged;
        }

        /// <summary>
        /// Pushes the connection instruction computed by the view model into the page (state + banner text).
        /// </summary>
        private void ConnectionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any of the three instruction properties refreshes all three targets together,
            // keeping the state and both texts consistent even when only one of them changed.
            switch (e.PropertyName)
            {
                case nameof(SetupAssistantConnectionViewModel.ConnectionInstructionState):
                case nameof(SetupAssistantConnectionViewModel.ConnectionInstructionHeader):
                case nameof(SetupAssistantConnectionViewModel.ConnectionInstructionBody):
                    if (_dataContext is not SetupAssistantConnectionViewModel vm)
                        return;

                    // State attribute
                    StateContainer.SetCurrentState(this, vm.ConnectionInstructionState);

                    // Banner copy
                    ConnectionInstructionHeader.Text = vm.ConnectionInstructionHeader;
                    ConnectionInstructionBody.Text = vm.ConnectionInstructionBody;
                    break;
            }
        }
        #region Component Definition

        /// <summary>
        /// The duty label checks IsConnectDutyConnection before IsExternalDutyConnection. Any other
        /// duty, import included, falls through to the simulated text. Each text is looked up in
        /// the language table and falls back to the English literal when the lookup gives null.
        /// </summary>
        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SetupAssistantConnectionPage));
            this.Build<SetupAssistantConnectionViewModel>(
                // Page setup
                bttt: p =>
                    p
                        .LocalizedTitle(LocalizationKeys.OBDFusionStrings.PAGE_TITLE_ADAPTER_CONNECTION)
                        .Language(DefaultBindings.Current.Language)
                        .HelpText(LocalizationKeys.OBDFusionStrings.PageHelps.PAGE_SETUP_ASSISTANT_CONNECTION),

                // Configuration
                bttu: c =>
                    c
                        .UsesMeasurementSystem(DefaultBindings.Current.MeasurementSystem)
                        .HasKeys(

                    // Connection Duty
                    cttt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETUP_MODE_CONNECTION_TYPE)
                    .As(c => c.ConnectionDuty)
                    .To((c, e) => c.ConnectionDuty = e),
                    cutt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETUP_MODE_CONNECTION_TYPE_ONLINE)
                    .As(c => c.IsConnectDutyConnection)
                    .To((c, e) => c.IsConnectDutyConnection = e),
                    cuut: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETUP_MODE_CONNECTION_TYPE_SIMULATE)
                    .As(c => c.IsSimulateDutyConnection)
                    .To((c, e) => c.IsSimulateDutyConnection = e),
                    cuuu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETUP_MODE_CONNECTION_TYPE_IMPORT)
                    .As(c => c.IsImportDutyConnection)
                    .To((c, e) => c.IsImportDutyConnection = e),
                    cvut: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETUP_MODE_CONNECTION_TYPE_EXTERNAL)
                    .As(c => c.IsExternalDutyConnection)
                    .To((c, e) => c.IsExternalDutyConnection = e),
                    cvvt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_NOT_WIRELESS)
                    .As(c => c.ConnectionDutyIsNotWireless)
                    .To((c, e) => c.ConnectionDutyIsNotWireless = e),
                    cvvu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_IS_WIRELESS)
                    .As(c => c.ConnectionDutyIsWireless)
                    .To((c, e) => c.ConnectionDutyIsWireless = e),

                    // Connection Type
                    cvvv: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETUP_MODE_CONNECTION_TYPE)
                    .As(c => c.ConnectionType)
                    .To((c, e) => c.ConnectionType = e),
                    cwtt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_TYPE_BT)
                    .As(c => c.IsBluetoothConnectionType)
                    .To((c, e) => c.IsBluetoothConnectionType = e),
                    cwut: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_TYPE_BLE)
                    .As(c => c.IsBluetoothLEConnectionType)
                    .To((c, e) => c.IsBluetoothLEConnectionType = e),
                    cwuu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_TYPE_ELM327)
                    .As(c => c.IsElm327ConnectionType)
                    .To((c, e) => c.IsElm327ConnectionType = e),
                    cwvt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_TYPE_OBDLINK)
                    .As(c => c.IsObdLinkConnectionType)
                    .To((c, e) => c.IsObdLinkConnectionType = e),

                    // Connection Instructions
                    cwvu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_INSTRUCTION_HEADER)
                    .As(c => c.ConnectionInstructionHeader)
                    .To((c, e) => c.ConnectionInstructionHeader = e),
                    cwvv: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_INSTRUCTION_BODY)
                    .As(c => c.ConnectionInstructionBody)
                    .To((c, e) => c.ConnectionInstructionBody = e),
                    cxtt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_INSTRUCTION_OK)
                    .As(c => c.ConnectionInstructionIsOk)
                    .To((c, e) => c.ConnectionInstructionIsOk = e),
                    cxut: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_INSTRUCTION_ERROR)
                    .As(c => c.ConnectionInstructionIsError)
                    .To((c, e) => c.ConnectionInstructionIsError = e),

                    // Bluetooth Adapters
                    cxuu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETTING_CURRENT_BT_DEVICE)
                    .As(c => c.CurrentAdapter)
                    .To((c, e) => c.CurrentAdapter = e),
                    cxvt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETTING_CURRENT_BT_DEVICE_MAC)
                    .As(c => c.CurrentAdapterMacAddress)
                    .To((c, e) => c.CurrentAdapterMacAddress = e),
                    cxvu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETTING_CURRENT_BT_DEVICES)
                    .As(c => c.AvailableAdapters)
                    .To((c, e) => c.AvailableAdapters = e),
                    cxvv: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETTING_SELECTED_BT_DEVICE)
                    .As(c => c.SelectedAdapter)
                    .To((c, e) => c.SelectedAdapter = e),
                    cyvv: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_SETTING_OBD2_ADAPTER_MODEL)
                    .As(c => c.AdapterModel)
                    .To((c, e) => c.AdapterModel = e),

                    // Extra connection details
                    cyvu: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_CONNECTION_CHANGE_ENGINE_TYPE)
                    .As(c => c.EngineType)
                    .To((c, e) => c.EngineType = e),
                    cyyt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_IS_SPANISH)
                    .As(c => c.IsSpanishOem)
                    .To((c, e) => c.IsSpanishOem = e),
                    cyyu : s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_NEED_MORE_INFO)
                    .As(c => c.NeedMoreInfoForIp)
                    .To((c, e) => c.NeedMoreInfoForIp = e),

                    // Commands
                    ctytt: s => s
                    .Key(LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_TEST)
                    .Command(c => c.TestOrFetchDevicesCommand)),

                // Events
                bttv: e => e
                .OnActivated((p, c, n) =>
                {
                    c.PropertyChanged += (s, e) =>
                    {
                        switch (e.PropertyName)
                        {
                            case nameof(c.ConnectionDuty):
                                p.ConnectionDutyLabel.Text = e switch
                                {
                                    _ when c.IsConnectDutyConnection => DefaultBindings.Current.Language["Let's get Connected"]?.ToString() ?? "Let's get Connected",
                                    _ when c.IsExternalDutyConnection => DefaultBindings.Current.Language["Enter Connection Details"]?.ToString() ?? "Enter Connection Details",
                                    _ => DefaultBindings.Current.Language["Let's get Simulated"]?.ToString() ?? "Let's get Simulated"
                                };
                                break;
                        }
                    };
                })
                );
        }
        #endregion Component Definition
    }
}
