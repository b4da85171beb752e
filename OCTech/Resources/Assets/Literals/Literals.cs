namespace OCTech.Resources.Assets.Literals;

public static class MaterialSymbolsRounded
{
    public const string Cancel = "\ue5c9";
    public const string Check = "\ue5ca";
    public const string Check_box = "\ue834";
    public const string Deselect = "\uebb6";
    public const string Record_voice_over = "\ue91f";
    public const string Select_all = "\ue162";
}

public static class Literals
{
    public static class Buttons
    {
        public const string SelectAll = "Select All";
        public const string DeselectAll = "Deselect All";
        public const string RefuseButtonText = "Refuse";
        public const string PrivacyPolicyUrlText = "Privacy Policy";
        public const string AcceptButtonText = "Accept";
    }

    public static class Urls
    {
        public const string PrivacyPolicyUrl = "https://www.obdfusion.com/privacy-policy";
    }
}

public static class Texts
{
    public static class Buttons
    {
        public const string Cancel = "Cancel";
        public const string SelectAll = Literals.Buttons.SelectAll;
        public const string DeselectAll = Literals.Buttons.DeselectAll;
    }
}

public static class AutomationIdentifiers
{
    public const string LoggableItemSelectionPage_DoneButton = nameof(LoggableItemSelectionPage_DoneButton);
    public const string LoggableItemSelectionPage_SelectAllButton = nameof(LoggableItemSelectionPage_SelectAllButton);
    public const string LoggableItemSelectionPage_ToggleSelectedButton = nameof(LoggableItemSelectionPage_ToggleSelectedButton);
    public const string MultipleOptionSelectorPage_ButtonPanel = nameof(MultipleOptionSelectorPage_ButtonPanel);
    public const string MultipleOptionSelectorPage_DeselectAllButton = nameof(MultipleOptionSelectorPage_DeselectAllButton);
    public const string MultipleOptionSelectorPage_NoOptionsText = nameof(MultipleOptionSelectorPage_NoOptionsText);
    public const string MultipleOptionSelectorPage_OptionsList = nameof(MultipleOptionSelectorPage_OptionsList);
    public const string MultipleOptionSelectorPage_SelectAllButton = nameof(MultipleOptionSelectorPage_SelectAllButton);
    public const string PidStatusPage_PidsList = nameof(PidStatusPage_PidsList);
    public const string SimpleListViewPage_ButtonPanel = nameof(SimpleListViewPage_ButtonPanel);
    public const string SimpleListViewPage_CancelButton = nameof(SimpleListViewPage_CancelButton);
    public const string SimpleListViewPage_DeselectAllButton = nameof(SimpleListViewPage_DeselectAllButton);
    public const string SimpleListViewPage_ErrorLabel = nameof(SimpleListViewPage_ErrorLabel);
    public const string SimpleListViewPage_NoOptionsText = nameof(SimpleListViewPage_NoOptionsText);
    public const string SimpleListViewPage_OptionsList = nameof(SimpleListViewPage_OptionsList);
    public const string SimpleListViewPage_SelectAllButton = nameof(SimpleListViewPage_SelectAllButton);
    public const string SimpleListViewPage_TitleLabel = nameof(SimpleListViewPage_TitleLabel);
    public const string SingleOptionSelectorPage_CancelButton = nameof(SingleOptionSelectorPage_CancelButton);
    public const string SingleOptionSelectorPage_NoOptionsText = nameof(SingleOptionSelectorPage_NoOptionsText);
    public const string SingleOptionSelectorPage_OptionsList = nameof(SingleOptionSelectorPage_OptionsList);
}
