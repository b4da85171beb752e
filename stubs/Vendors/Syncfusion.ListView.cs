// Stand-in for Syncfusion.Maui.ListView and Syncfusion.Maui.DataSource: SfListView as an item view of the Controls stand-in, with selection, groups, headers and footers.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.DataSource
{
    public enum ListSortDirection { Ascending, Descending }
}

namespace Syncfusion.Maui.DataSource.Extensions
{
    public sealed class GroupResult(object? key)
    {
        public object? Key { get; } = key;
        public IList<object?> Items { get; internal set; } = [];
        public int Count => Items.Count;
        public bool IsExpand { get; set; } = true;

        public override string ToString() => Key?.ToString() ?? string.Empty;
    }
}

namespace Syncfusion.Maui.ListView
{
    public enum SelectionMode { None, Single, SingleDeselect, Multiple, SingleToggle }

    public enum ViewMode { Default, Grouping }

    public enum ItemType { Record, GroupHeader, Header, Footer }

    /// <summary>
    /// The tapped item is taken but not exposed in this stub; Syncfusion's arguments give it as
    /// DataItem.
    /// </summary>
    public sealed class ItemTappedEventArgs(object? dataItem, ItemType itemType) : EventArgs
    {
        public ItemType ItemType { get; } = itemType;
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The added and removed items are taken but not exposed here, unlike Syncfusion, whose
    /// arguments give them as AddedItems and RemovedItems.
    /// </summary>
    public class ItemSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems) : EventArgs
    {
    }

    public sealed class ItemSelectionChangingEventArgs(IList<object> addedItems, IList<object> removedItems) : ItemSelectionChangedEventArgs(addedItems, removedItems)
    {
        public bool Cancel { get; set; }
    }

    public sealed class ListViewLoadedEventArgs : EventArgs;

    public sealed class GroupStateChangedEventArgs(GroupResult group) : EventArgs
    {
        public GroupResult Group { get; } = group;
    }

    public class SfScrollView : ScrollView;

    public class SfListView : ItemsView
    {
        public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single);
        public static readonly BindableProperty SelectedItemProperty = Create(nameof(SelectedItem), typeof(object), null, BindingMode.TwoWay, (b, _, n) => ((SfListView)b).Sync(n));
        public static readonly BindableProperty TapCommandProperty = Create(nameof(TapCommand), typeof(ICommand));
        public static readonly BindableProperty SelectionChangedCommandProperty = Create(nameof(SelectionChangedCommand), typeof(ICommand));

        readonly Dictionary<object, GroupResult> groups = new();
        readonly List<Element> headers = new(), footers = new();
        readonly Queue<Element> decorations = new();
        ViewMode viewMode;

        public SfListView()
        {
            Headers.CollectionChanged += (_, _) => Decorate(Headers, headers);
            Footers.CollectionChanged += (_, _) => Decorate(Footers, footers);
            base.Loaded += (_, _) => Loaded?.Invoke(this, new ListViewLoadedEventArgs());
        }

        public new event EventHandler<ListViewLoadedEventArgs>? Loaded;
        public event EventHandler<ItemTappedEventArgs>? ItemTapped;
        public event EventHandler<ItemSelectionChangingEventArgs>? SelectionChanging;
        public event EventHandler<ItemSelectionChangedEventArgs>? SelectionChanged;
        public event EventHandler<GroupStateChangedEventArgs>? GroupExpandStateChanged;
        public event EventHandler<GroupStateChangedEventArgs>? GroupCollapseStateChanged;

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty)!; set => SetValue(SelectionModeProperty, value); }
        public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ObservableCollection<object> SelectedItems { get; } = new();
        /// <summary>
        /// ItemSize and ItemSpacing are only stored in this stub and change no layout, while
        /// Syncfusion sizes and spaces rows by them.
        /// </summary>
        public double ItemSize { get; set; } = 40;
        public Thickness ItemSpacing { get; set; }
        public ViewMode ViewMode { get => viewMode; set { viewMode = value; Realize(); } }
        public DataTemplate? GroupHeaderTemplate { get; set; }
        public ICommand? TapCommand { get => (ICommand?)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public ICommand? SelectionChangedCommand { get => (ICommand?)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public ICommand? SelectionChangingCommand { get; set; }
        public DataTemplate? LoadingIndicatorTemplate { get; set; }
        public bool AllowGroupExpandCollapse { get; set; }
        /// <summary>
        /// Dragging, dropping and swiping are only flags here, and no gesture acts on them.
        /// </summary>
        public bool AllowDrag { get; set; }
        public bool AllowDrop { get; set; }
        public bool AllowSwiping { get; set; }
        public ObservableCollection<object> Headers { get; } = new();
        public ObservableCollection<object> Footers { get; } = new();
        public int ItemsCount => ViewMode == ViewMode.Grouping ? Groups().Sum(g => g.Count) : Records(ItemsSource).Count();

        static BindableProperty Create(string name, Type type, object? value = null, BindingMode mode = BindingMode.OneWay, BindingPropertyChangedDelegate? changed = null) =>
            BindableProperty.Create(name, type, typeof(SfListView), value, mode, propertyChanged: changed);

        static IEnumerable<object?> Records(object? source) => (source as IEnumerable)?.Cast<object?>().Where(i => i != null) ?? [];

        void Decorate(IEnumerable<object> source, List<Element> views)
        {
            views.Clear();
            views.AddRange(source.Select(item => item as Element ?? (item as DataTemplate)?.CreateContent() as Element ?? new Label { Text = item?.ToString() }));
            Realize();
        }

        IEnumerable<GroupResult> Groups()
        {
            foreach (var source in Records(ItemsSource))
            {
                // Grouping here takes each top-level source item as a group, with its Key property
                // (or the item itself) as key and its elements as records, while Syncfusion builds
                // groups from DataSource.GroupDescriptors over flat data.
                var key = PathValue.Get(source, "Key") ?? source!;
                var group = groups.TryGetValue(key, out var known) ? known : groups[key] = new GroupResult(key);
                group.Items = Records(source).ToList();
                yield return group;
            }
        }

        protected override IEnumerable<(object? Item, DataTemplate? Template)> ItemsToShow()
        {
            decorations.Clear();
            headers.Concat(footers).ToList().ForEach(decorations.Enqueue);
            var body = ViewMode == ViewMode.Grouping
                ? Groups().ToList().SelectMany(g => new[] { ((object?)g, GroupHeaderTemplate) }.Concat(g.IsExpand ? g.Items.Select(i => (i, ItemTemplate)) : []))
                : Records(ItemsSource).Select(i => (i, ItemTemplate));
            (object?, DataTemplate?) none = (null, null);
            return headers.Select(_ => none).Concat(body).Concat(footers.Select(_ => none));
        }

        protected override Element CreateItemView(object? item, DataTemplate? template) =>
            item == null && decorations.Count > 0 ? decorations.Dequeue() : base.CreateItemView(item, template);

        void Sync(object? item)
        {
            if (SelectionMode == SelectionMode.Multiple || SelectedItems.Count == 1 && Equals(SelectedItems[0], item))
                return;
            SelectedItems.Clear();
            if (item != null)
                SelectedItems.Add(item);
        }

        public override void SendItemTapped(object? item)
        {
            // A tap on a group header raises no ItemTapped here and only toggles the group when
            // AllowGroupExpandCollapse is set; Syncfusion also raises ItemTapped with
            // ItemType.GroupHeader.
            if (item is GroupResult group)
            {
                if (!AllowGroupExpandCollapse)
                    return;
                group.IsExpand = !group.IsExpand;
                (group.IsExpand ? GroupExpandStateChanged : GroupCollapseStateChanged)?.Invoke(this, new GroupStateChangedEventArgs(group));
                Realize();
                return;
            }

            var tapped = new ItemTappedEventArgs(item, ItemType.Record);
            ItemTapped?.Invoke(this, tapped);
            if (tapped.Handled || item == null)
                return;
            Run(TapCommand, tapped);
            var mode = SelectionMode;
            var selected = SelectedItems.Contains(item);
            List<object> added = selected ? [] : [item];
            List<object> removed = mode switch
            {
                SelectionMode.None => [],
                SelectionMode.Multiple => selected ? [item] : [],
                SelectionMode.Single => selected ? [] : SelectedItems.ToList(),
                _ => selected ? [item] : SelectedItems.ToList(),
            };
            var changing = new ItemSelectionChangingEventArgs(added, removed);
            if (mode == SelectionMode.None || added.Count + removed.Count == 0)
                return;
            SelectionChanging?.Invoke(this, changing);
            Run(SelectionChangingCommand, changing);
            if (changing.Cancel)
                return;
            removed.ForEach(i => SelectedItems.Remove(i));
            added.ForEach(SelectedItems.Add);
            SelectedItem = SelectedItems.LastOrDefault();
            var changed = new ItemSelectionChangedEventArgs(added, removed);
            SelectionChanged?.Invoke(this, changed);
            Run(SelectionChangedCommand, changed);
        }

        static void Run(ICommand? command, object parameter)
        {
            if (command?.CanExecute(parameter) == true)
                command.Execute(parameter);
        }
    }
}

namespace Syncfusion.Maui.ListView.Helpers
{
    public static class ListViewHelper
    {
    }
}
