/*
 * Stores string values in MAUI secure storage, turning any storage exception into a reported error
 * rather than a throw. After a failed read, write or remove, the key is also removed so an
 * unreadable entry isn't kept, and that removal's own errors are reported the same way.
 */
using Microsoft.Maui.Storage;
using OCTech.AppCore.Services;
using OCTech.Utilities.Storage;
using OCTech.Utilities.Strings;

namespace OBDFusion.Services;

/// <inheritdoc />
public sealed class SecureKeyValueStore : ISecureKeyValueStore
{
    private readonly IErrorService errorService;

    /// <summary>
    /// Initializes a new instance of the <see cref="SecureKeyValueStore"/> class.
    /// </summary>
    /// <param name="errorService">The error service.</param>
    public SecureKeyValueStore(IErrorService errorService)
    {
        this.errorService = errorService;
    }

    /// <inheritdoc />
    public async Task<string?> GetValueAsync(string key)
    {
        try
        {
            return await SecureStorage.GetAsync(key);
        }
        catch (Exception ex)
        {
            // Clearing the key after a failed read means the caller gets null and no broken entry
            // stays behind.
            this.RemoveSafe(key);

            this.errorService.Handle(ex);

            return null;
        }
    }

    /// <inheritdoc />
    public async Task SetValueAsync(string key, string value)
    {
        try
        {
            await SecureStorage.SetAsync(key, value);
        }
        catch (Exception ex)
        {
            // A failed write leaves the key cleared, not holding an older value.
            this.RemoveSafe(key);

            this.errorService.Handle(ex);
        }
    }

    /// <inheritdoc />
    public bool RemoveValue(string key)
    {
        try
        {
            // Returns whether an entry was removed; on an exception the result is false.
            return SecureStorage.Remove(key);
        }
        catch (Exception ex)
        {
            this.RemoveSafe(key);

            this.errorService.Handle(ex);

            return false;
        }
    }

    /// <summary>
    /// Removal errors are reported and never thrown, so each caller's catch block still reaches its
    /// own reporting and return.
    /// </summary>
    private void RemoveSafe(string key)
    {
        try
        {
            SecureStorage.Remove(key);
        }
        catch (Exception removeEx)
        {
            this.errorService.Handle(removeEx);
        }
    }
}
