namespace OCTech.Core.IO;

/// <summary>A file the user picked.</summary>
public interface IFileResult
{
    string FileName { get; }
}

/// <summary>The kinds of files the user can pick.</summary>
public enum PickerFileType
{
    Csv,
    Text,
    Jpeg,
    Pdf,
    Xml,
    Log,
    OBDF,
}
