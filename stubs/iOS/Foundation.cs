// Stand-in for Apple's Foundation (Xamarin/.NET iOS binding): objects, strings, errors, timers on the UI dispatcher, operation queues, dates and calendars.
using System.Collections;
using Microsoft.Maui.Dispatching;
using ObjCRuntime;

namespace Foundation;

[AttributeUsage(AttributeTargets.Class)]
public sealed class RegisterAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

public class NSObject : IDisposable
{
    Dictionary<string, NSObject?>? values;

    public virtual Class Class => new(GetType());
    public bool IsMemberOfClass(Class aClass) => Class.Equals(aClass);
    /// <summary>
    /// Any key is accepted and only stored in a private dictionary without touching properties,
    /// whereas Foundation's key-value coding sets the matching property and raises an exception for
    /// an undefined key.
    /// </summary>
    public virtual void SetValueForKey(NSObject? value, NSString key) => (values ??= new())[key] = value;
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    protected virtual void Dispose(bool disposing) { }
}

public sealed class NSData(byte[] bytes) : NSObject
{
    public Stream AsStream() => new MemoryStream(bytes, false);
}

public sealed class NSString(string str) : NSObject
{
    public static implicit operator string(NSString str) => str.ToString();
    public static explicit operator NSString(string str) => new(str);
    public override string ToString() => str;
    public override bool Equals(object? obj) => obj is NSString s && s.ToString() == str;
    public override int GetHashCode() => str.GetHashCode();
}

public class NSError(NSString domain, nint code) : NSObject
{
    internal NSError(string domain, nint code, string description) : this(new NSString(domain), code) => this.description = description;
    readonly string? description;
    public string Domain { get; } = domain;
    public nint Code { get; } = code;
    public virtual string LocalizedDescription => description ?? $"The operation couldn’t be completed. ({Domain} error {Code}.)";
    public override string ToString() => LocalizedDescription;
}

public sealed class NSErrorException(NSError error) : Exception(error.LocalizedDescription)
{
    public NSError Error { get; } = error;
}

public sealed class NSSet<TKey> : NSObject, IEnumerable<TKey> where TKey : class
{
    readonly List<TKey> items = new();
    public TKey[] ToArray() => items.ToArray();
    internal void Add(TKey obj) { if (!items.Contains(obj)) items.Add(obj); }
    internal void Remove(TKey obj) => items.Remove(obj);
    public IEnumerator<TKey> GetEnumerator() => items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public sealed class NSDate : NSObject
{
    static readonly DateTime ReferenceDate = new(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    NSDate(DateTime utc) => SecondsSinceReferenceDate = (utc - ReferenceDate).TotalSeconds;
    public double SecondsSinceReferenceDate { get; }
    public static NSDate Now => new(DateTime.UtcNow);
    public static explicit operator DateTime(NSDate d) => ReferenceDate.AddSeconds(d.SecondsSinceReferenceDate);
    public static explicit operator NSDate(DateTime dt) => new(dt.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime() : dt.ToUniversalTime());
    public override string ToString() => ((DateTime)this).ToString("yyyy-MM-dd HH:mm:ss +0000");
}

[Flags]
public enum NSCalendarUnit : ulong { Year = 4, Month = 8, Day = 16, Hour = 32, Minute = 64, Second = 128 }

public sealed class NSDateComponents : NSObject
{
    public static readonly nint Undefined = nint.MaxValue;
    public nint Year { get; set; } = Undefined;
    public nint Month { get; set; } = Undefined;
    public nint Day { get; set; } = Undefined;
    public nint Hour { get; set; } = Undefined;
    public nint Minute { get; set; } = Undefined;
    public nint Second { get; set; } = Undefined;
}

public sealed class NSCalendar : NSObject
{
    public static NSCalendar CurrentCalendar => new();

    /// <summary>
    /// Components are always taken from the Gregorian calendar in the local time zone, whereas
    /// NSCalendar uses the user's current calendar, which need not be Gregorian.
    /// </summary>
    public NSDateComponents Components(NSCalendarUnit unitFlags, NSDate fromDate)
    {
        var t = ((DateTime)fromDate).ToLocalTime();
        var c = new NSDateComponents();
        if (unitFlags.HasFlag(NSCalendarUnit.Year)) c.Year = t.Year;
        if (unitFlags.HasFlag(NSCalendarUnit.Month)) c.Month = t.Month;
        if (unitFlags.HasFlag(NSCalendarUnit.Day)) c.Day = t.Day;
        if (unitFlags.HasFlag(NSCalendarUnit.Hour)) c.Hour = t.Hour;
        if (unitFlags.HasFlag(NSCalendarUnit.Minute)) c.Minute = t.Minute;
        if (unitFlags.HasFlag(NSCalendarUnit.Second)) c.Second = t.Second;
        return c;
    }
}

public class NSOperationQueue : NSObject
{
    [ThreadStatic] static NSOperationQueue? current;

    public static NSOperationQueue MainQueue { get; } = new();

    public static NSOperationQueue? CurrentQueue => Dispatcher.Main.IsDispatchRequired ? current : MainQueue;

    public virtual void AddOperation(Action operation)
    {
        if (this == MainQueue)
        {
            Dispatcher.Main.Dispatch(operation);
            return;
        }

        ThreadPool.QueueUserWorkItem(_ =>
        {
            current = this;
            try { operation(); } finally { current = null; }
        });
    }
}

public class NSTimer : NSObject
{
    IDispatcherTimer? timer;
    Action<NSTimer>? block;

    public double TimeInterval { get; private set; }

    public virtual void Fire()
    {
        var b = block;
        if (timer?.IsRepeating != true) Invalidate();
        b?.Invoke(this);
    }

    public virtual void Invalidate()
    {
        timer?.Stop();
        timer = null;
        block = null;
    }
}
