/*
 * Builds a query string from an object's public string properties, camel-casing each name and
 * URI-escaping each value, with null sent as empty.
 */
namespace OCTech.Maui;

public static class QueryParameters
{
    public static string ToCommunityToolkitQueryParameterString(this object source) =>
        string.Join("&", source.GetType().GetProperties().Where(p => p.PropertyType == typeof(string))
            .Select(p => $"{char.ToLowerInvariant(p.Name[0])}{p.Name[1..]}={Uri.EscapeDataString((string?)p.GetValue(source) ?? string.Empty)}"));
}
