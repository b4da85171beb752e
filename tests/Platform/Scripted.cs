using System.Reflection;

namespace OBDFusion.Tests;

/// <summary>
/// Stands in for a service the branch does not have yet: records each call and gives the scripted answer of its method, else a default.
/// </summary>
public class Scripted : DispatchProxy
{
    public Dictionary<string, Func<object?[], object?>> Answers { get; } = new();

    public List<(string Method, object?[] Args)> Calls { get; } = new();

    public static (T Service, Scripted Script) For<T>() where T : class
    {
        var service = Create<T, Scripted>();
        return (service, (Scripted)(object)service);
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        Calls.Add((method!.Name, args ?? []));
        var type = method.ReturnType.IsGenericType && method.ReturnType.GetGenericTypeDefinition() == typeof(Task<>) ? method.ReturnType.GetGenericArguments()[0] : null;
        var answer = Answers.TryGetValue(method.Name, out var script) ? script(args ?? []) : type is { IsValueType: true } ? Activator.CreateInstance(type) : null;
        return method.ReturnType == typeof(Task) ? Task.CompletedTask
            : type != null ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type).Invoke(null, [answer])
            : answer;
    }
}
