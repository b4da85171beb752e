/*
 * Shows the message list and keeps the view-model polling only while the page is visible, starting
 * when it appears and stopping when it disappears.
 */
using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs;

/// <summary>
/// Standard content page host that renders <see cref="MessagesViewModel"/> snapshots.
/// </summary>
public sealed partial class MessagesPage : ContentPage
{
    public MessagesPage(MessagesViewModel messagesViewModel)
    {
        BindingContext = messagesViewModel;
        InitializeComponent();
        // The list gets the view-model's collection directly, once InitializeComponent has created
        // the named control.
        messages.ItemsSource = messagesViewModel.Messages;
    }

    protected sealed override async void OnAppearing()
    {
        if (BindingContext is MessagesViewModel viewModel)
        {
            await viewModel.StartPollingAsync();
        }
    }

    protected sealed override void OnDisappearing()
    {
        if (BindingContext is MessagesViewModel viewModel)
        {
            viewModel.StopPolling();
        }
    }
}
