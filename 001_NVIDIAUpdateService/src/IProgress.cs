namespace NVIDIA.UpdateService
{
    /// <summary>
    ///     provides a mechanism for receiving progress updates.
    /// </summary>
    /// <typeparam name="T">Specifies the type of the progress report value.</typeparam>
    /// <remarks>
    ///     code is referred to IProgress under .NET framework 4.0
    /// </remarks>
    public interface IProgress<in T>
    {
        /// <summary>
        ///     Reports a progress update.
        /// </summary>
        /// <param name="value">The value of the updated progress.</param>
        void Report(T value);
    }
}
