// Stand-in for Microsoft.Maui.Media text-to-speech: a handful of iOS voices, and spoken text recorded instead of played.
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Media;

public class Locale
{
    internal Locale(string language, string? country, string name, string id)
    {
        Language = language;
        Country = country;
        Name = name;
        Id = id;
    }

    public string Language { get; }
    public string? Country { get; }
    public string Name { get; }
    public string Id { get; }
}

public class SpeechOptions
{
    public Locale? Locale { get; set; }
    public float? Pitch { get; set; }
    public float? Volume { get; set; }
}

public interface ITextToSpeech
{
    Task<IEnumerable<Locale>> GetLocalesAsync();
    Task SpeakAsync(string text, SpeechOptions? options = default, CancellationToken cancelToken = default);
}

public static class TextToSpeech
{
    public static ITextToSpeech Default { get; } = new TextToSpeechImplementation();

    public static List<string> Spoken { get; } = new();

    sealed class TextToSpeechImplementation : ITextToSpeech
    {
        /// <summary>
        /// A fixed list of six voices stands in for the voices installed on the device.
        /// </summary>
        static readonly Locale[] Voices =
        [
            new("en-US", null, "Samantha", "com.apple.voice.compact.en-US.Samantha"),
            new("en-GB", null, "Daniel", "com.apple.voice.compact.en-GB.Daniel"),
            new("de-DE", null, "Anna", "com.apple.voice.compact.de-DE.Anna"),
            new("fr-FR", null, "Thomas", "com.apple.voice.compact.fr-FR.Thomas"),
            new("es-ES", null, "Mónica", "com.apple.voice.compact.es-ES.Monica"),
            new("ja-JP", null, "Kyoko", "com.apple.voice.compact.ja-JP.Kyoko"),
        ];

        public Task<IEnumerable<Locale>> GetLocalesAsync() => Task.FromResult<IEnumerable<Locale>>(Voices);

        /// <summary>
        /// Nothing is spoken: text that passes the checks is appended to Spoken and the task
        /// completes at once.
        /// </summary>
        public Task SpeakAsync(string text, SpeechOptions? options = default, CancellationToken cancelToken = default)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                throw new ArgumentNullException(nameof(text), "Text cannot be null or empty string");
            }

            if (options?.Volume is < 0 or > 1)
            {
                throw new ArgumentOutOfRangeException(nameof(options), "Volume must be >= 0 and <= 1");
            }

            if (options?.Pitch is < 0 or > 2)
            {
                throw new ArgumentOutOfRangeException(nameof(options), "Pitch must be >= 0 and <= 2");
            }

            if (cancelToken.IsCancellationRequested)
            {
                return Task.FromCanceled(cancelToken);
            }

            StandIn.Record(Spoken, text);
            return Task.CompletedTask;
        }
    }
}
