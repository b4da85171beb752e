/*
 * File name contract and the file kinds a picker can filter by.
 */
namespace OCTech.Core.IO;

public interface IFileResult
{
    string FileName { get; }
}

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
