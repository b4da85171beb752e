/*
 * Concrete directory service that keeps the base class's folder layout unchanged.
 */
namespace OBDFusion.Services;

using Colors = Microsoft.Maui.Graphics.Colors;
using File = System.IO.File;

public sealed class DirectoryService : BaseDirectoryService
{
    public DirectoryService()
    {
    }
}
