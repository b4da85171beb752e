/*
 * Setup page with a contact-support action. OnContactSupport shows the contact dialog. Only when
 * the user actually sends it does the handler append the view model's Details to the message and
 * submit it through CustomerSupportService. If that submission succeeds, it reports where the
 * message went in the Sent label.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Factories;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Resources;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.Resources.Constants;

namespace OBDFusion.Pages.Setup
{
    public sealed partial class SetupAssistantContactSupportPage : ContentPage
    {
        public SetupAssistantContactSupportPage(SetupAssistantContactSupportViewModel viewModel, INavigationService navigationService)
        {
            InitializeComponent();
            // BindingContext must be this view model, because OnContactSupport casts it back to
            // append the details.
            BindingContext = viewModel;

            this.Build<SetupAssistantContactSupportViewModel>()
                .LocalizedTitle(LocalizationKeys.OBDFusionStrings.PAGE_TITLE_SETUP_ASSISTANT)
                .HasTitleView(out _, LocalizationKeys.OBDFusionStrings.KEY_SETUP_ASSISTANT_CONTACT_SUPPORT_PAGE_TITLE)
                .StringFrom(DefaultBindings.Current.Language)
                .UsesNavigation(navigationService);
        }

        async void OnContactSupport(object sender, EventArgs e)
        {
            // The property pattern skips both a null result and a result whose WasSent is false.
            if (await App.Services!.GetRequiredService<IDialogService>().DisplayContactSupportDialogAsync() is { WasSent: true } information)
            {
                information.Message += $"\n\n{((SetupAssistantContactSupportViewModel)BindingContext).Details}";
                if (await App.Services!.GetRequiredService<CustomerSupportService>().ContactSupportAsync(information))
                {
                    Sent.Text = $"Sent to {CustomerSupportService.SupportEmailAddress}; the reply goes to {information.Email}.";
                }
            }
        }
        #region Component Definition

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SetupAssistantContactSupportPage));
        }
        #endregion Component Definition
    }
}
