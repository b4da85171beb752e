// Stand-in for Apple's Objective-C runtime binding (ObjCRuntime): classes named by their [Register] name or .NET type name.
using System.Reflection;
using Foundation;

namespace ObjCRuntime;

public sealed class Class
{
    public Class(string name) => Name = name;
    public Class(Type type) => Name = type.GetCustomAttribute<RegisterAttribute>(false)?.Name ?? type.Name;
    public string Name { get; }
    public string Description => Name;
    public override bool Equals(object? obj) => obj is Class c && c.Name == Name;
    public override int GetHashCode() => Name.GetHashCode();
    public override string ToString() => Name;
}
