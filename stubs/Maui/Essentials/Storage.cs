// Stand-in for Microsoft.Maui.Storage: the app's data folder on disk, Preferences and SecureStorage in JSON files there, and a file picker shown as a page on the text screen.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.Storage;

public static class FileSystem
{
    /// <summary>
    /// Unlike MAUI's fixed platform folder, this comes from MAUI_APP_DATA_DIRECTORY when set, else
    /// a fixed folder under local application data, and it is created on every access.
    /// </summary>
    public static string AppDataDirectory => Directory.CreateDirectory(
        Environment.GetEnvironmentVariable("MAUI_APP_DATA_DIRECTORY") is { Length: > 0 } folder
            ? folder
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OBDFusion")).FullName;

    /// <summary>
    /// A subfolder of the app data folder in this stub, not a separate platform cache location.
    /// </summary>
    public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "Cache")).FullName;

    public static Task<Stream> OpenAppPackageFileAsync(string filename)
    {
        ArgumentNullException.ThrowIfNull(filename);
        // Package files are read from the application's base directory rather than from an app
        // package.
        var path = Path.Combine(AppContext.BaseDirectory, filename.Replace('\\', Path.DirectorySeparatorChar));
        return File.Exists(path)
            ? Task.FromResult<Stream>(File.OpenRead(path))
            : throw new FileNotFoundException($"Could not find the app package file '{filename}'.", path);
    }
}

sealed class JsonStore(string fileName)
{
    internal static readonly string[] FileNames = ["preferences.json", "securestorage.json"];
    string? folder;
    Dictionary<string, Dictionary<string, string>> sections = new();

    public T Read<T>(string? section, Func<Dictionary<string, string>, T> read)
    {
        lock (this)
        {
            return read(Section(section, out _));
        }
    }

    public void Write(string? section, Action<Dictionary<string, string>> change)
    {
        lock (this)
        {
            change(Section(section, out var path));
            File.WriteAllText(path, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    Dictionary<string, string> Section(string? name, out string path)
    {
        var current = FileSystem.AppDataDirectory;
        path = Path.Combine(current, fileName);
        if (current != folder)
        {
            folder = current;
            sections = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) ?? new() : new();
        }

        if (!sections.TryGetValue(name ?? string.Empty, out var values))
        {
            sections[name ?? string.Empty] = values = new();
        }

        return values;
    }
}

public interface IPreferences
{
    bool ContainsKey(string key, string? sharedName = null);
    void Remove(string key, string? sharedName = null);
    void Clear(string? sharedName = null);
    void Set<T>(string key, T value, string? sharedName = null);
    T Get<T>(string key, T defaultValue, string? sharedName = null);
}

public static class Preferences
{
    public static IPreferences Default { get; } = new PreferencesImplementation();

    /// <summary>
    /// Preferences are kept in preferences.json, grouped by sharedName, rather than in the
    /// platform's preference store.
    /// </summary>
    sealed class PreferencesImplementation : IPreferences
    {
        readonly JsonStore store = new(JsonStore.FileNames[0]);

        public bool ContainsKey(string key, string? sharedName = null) => store.Read(sharedName, values => values.ContainsKey(key));

        public void Remove(string key, string? sharedName = null) => store.Write(sharedName, values => values.Remove(key));

        public void Clear(string? sharedName = null) => store.Write(sharedName, values => values.Clear());

        public void Set<T>(string key, T value, string? sharedName = null)
        {
            var text = value switch
            {
                null => null,
                string s => s,
                DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
                DateTimeOffset o => o.ToString("O", CultureInfo.InvariantCulture),
                int or long or bool or double or float => Convert.ToString(value, CultureInfo.InvariantCulture),
                _ => throw new NotSupportedException($"Value of type {typeof(T).Name} is not supported."),
            };
            store.Write(sharedName, values =>
            {
                if (text == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = text;
                }
            });
        }

        public T Get<T>(string key, T defaultValue, string? sharedName = null)
        {
            if (store.Read(sharedName, values => values.GetValueOrDefault(key)) is not { } text)
            {
                return defaultValue;
            }

            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)(type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                    : type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException)
            {
                return defaultValue;
            }
        }
    }
}

public interface ISecureStorage
{
    Task<string?> GetAsync(string key);
    Task SetAsync(string key, string value);
    bool Remove(string key);
    void RemoveAll();
}

public static class SecureStorage
{
    public static ISecureStorage Default { get; } = new SecureStorageImplementation();

    public static Task<string?> GetAsync(string key) => Default.GetAsync(key);

    public static Task SetAsync(string key, string value) => Default.SetAsync(key, value);

    public static bool Remove(string key) => Default.Remove(key);

    public static void RemoveAll() => Default.RemoveAll();

    /// <summary>
    /// Values go to securestorage.json in the app data folder as plain JSON text instead of the
    /// platform keychain or keystore.
    /// </summary>
    sealed class SecureStorageImplementation : ISecureStorage
    {
        readonly JsonStore store = new(JsonStore.FileNames[1]);

        public Task<string?> GetAsync(string key) => Task.FromResult(store.Read(null, values => values.GetValueOrDefault(Check(key))));

        public Task SetAsync(string key, string value)
        {
            ArgumentNullException.ThrowIfNull(value);
            store.Write(null, values => values[Check(key)] = value);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var removed = false;
            store.Write(null, values => removed = values.Remove(Check(key)));
            return removed;
        }

        public void RemoveAll() => store.Write(null, values => values.Clear());

        static string Check(string key) => string.IsNullOrWhiteSpace(key) ? throw new ArgumentNullException(nameof(key)) : key;
    }
}

public class FileResult
{
    public FileResult(string fullPath)
    {
        FullPath = fullPath;
        FileName = Path.GetFileName(fullPath);
    }

    public string FullPath { get; }
    public string FileName { get; set; }
}

public class FilePickerFileType
{
    public static readonly FilePickerFileType Jpeg = new(new Dictionary<DevicePlatform, IEnumerable<string>> { { DevicePlatform.iOS, ["public.jpeg"] }, { DevicePlatform.MacCatalyst, ["public.jpeg"] } });
    public static readonly FilePickerFileType Pdf = new(new Dictionary<DevicePlatform, IEnumerable<string>> { { DevicePlatform.iOS, ["com.adobe.pdf"] }, { DevicePlatform.MacCatalyst, ["com.adobe.pdf"] } });

    readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes;

    public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) => this.fileTypes = fileTypes;

    internal string[] Extensions => (fileTypes.TryGetValue(DevicePlatform.iOS, out var types) ? types : fileTypes.Values.SelectMany(t => t))
        .SelectMany(type => type switch
        {
            "public.comma-separated-values-text" => [".csv"],
            "public.plain-text" => [".txt", ".log"],
            "public.jpeg" => [".jpg", ".jpeg"],
            _ => new[] { "." + type.Split('.').Last() },
        }).ToArray();
}

public class PickOptions
{
    public string? PickerTitle { get; set; }
    public FilePickerFileType? FileTypes { get; set; }
}

public static class FilePicker
{
    /// <summary>
    /// Instead of the system picker, shows a modal page listing every file under the app data
    /// folder except the two JSON stores, filtered by extension; Cancel or popping the page gives
    /// null.
    /// </summary>
    public static Task<FileResult?> PickAsync(PickOptions? options = null) => MainThread.InvokeOnMainThreadAsync(() => Show(options));

    static async Task<FileResult?> Show(PickOptions? options)
    {
        var window = Application.Current?.Windows.FirstOrDefault() ?? throw new InvalidOperationException("There is no window to show the file picker in.");
        var root = FileSystem.AppDataDirectory;
        var extensions = options?.FileTypes?.Extensions;
        var files = Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
            .Where(f => !JsonStore.FileNames.Contains(Path.GetRelativePath(root, f)))
            .Where(f => extensions == null || extensions.Any(e => f.EndsWith(e, StringComparison.OrdinalIgnoreCase)))
            .Order(StringComparer.Ordinal)
            .ToList();
        var result = new TaskCompletionSource<FileResult?>(TaskCreationOptions.RunContinuationsAsynchronously);
        var list = new VerticalStackLayout();
        var page = new ContentPage { Title = options?.PickerTitle ?? "Choose a file", Content = new ScrollView { Content = list } };
        void Pick(FileResult? file)
        {
            if (result.TrySetResult(file))
            {
                _ = window.Navigation.PopModalAsync();
            }
        }

        void Popped(object? sender, ModalPoppedEventArgs e)
        {
            if (e.Modal == page)
            {
                window.ModalPopped -= Popped;
                result.TrySetResult(null);
            }
        }

        if (files.Count == 0)
        {
            list.Add(new Label { Text = "No files." });
        }

        foreach (var file in files)
        {
            var button = new Button { Text = Path.GetRelativePath(root, file) };
            button.Clicked += (_, _) => Pick(new FileResult(file));
            list.Add(button);
        }

        var cancel = new Button { Text = "Cancel" };
        cancel.Clicked += (_, _) => Pick(null);
        list.Add(cancel);
        window.ModalPopped += Popped;
        await window.Navigation.PushModalAsync(page);
        return await result.Task;
    }
}
