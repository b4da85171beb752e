using OCTech.Utilities.Locations;


namespace OBDFusion.Services
{
    /// <summary>
    ///     Interface IPlatformLocationProvider
    /// </summary>
    /// <seealso cref="WelmeBex.Utilities.Locations.ILocationProvider" />
    internal interface IPlatformLocationProvider : ILocationProvider
    {
        /// <summary>
        ///     Gets a value indicating whether this instance is location sensor running.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is location sensor running; otherwise, <c>false</c>.
        /// </value>
        bool IsRunning { get; }

        /// <summary>
        ///     Starts the location sensor asynchronously.
        /// </summary>
        /// <param name="onlyOnce">Get Location Only Once.</param>
        /// <returns>A Task.</returns>
        Task StartAsync(bool onlyOnce = true);

        /// <summary>
        ///     Stops the location sensor asynchronously.
        /// </summary>
        /// <returns>A Task.</returns>
        Task StopAsync();

    }
}
