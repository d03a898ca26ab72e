using System;
using HardwareVoltageUtility.Models;

namespace HardwareVoltageUtility.Services
{
    /// <summary>
    /// Interface for hardware monitoring service
    /// </summary>
    public interface IHardwareMonitorService : IDisposable
    {
        /// <summary>
        /// Event raised when new hardware data is available
        /// </summary>
        event Action<HardwareData>? DataUpdated;

        /// <summary>
        /// Starts monitoring hardware
        /// </summary>
        /// <param name="intervalMs">Update interval in milliseconds</param>
        void StartMonitoring(int intervalMs = 1000);

        /// <summary>
        /// Stops monitoring hardware
        /// </summary>
        void StopMonitoring();

        /// <summary>
        /// Gets the current hardware data
        /// </summary>
        HardwareData GetCurrentData();

        /// <summary>
        /// Gets the operating system version
        /// </summary>
        string GetOSVersion();

        /// <summary>
        /// Gets the CPU model name
        /// </summary>
        string GetCPUModel();

        /// <summary>
        /// Gets whether monitoring is currently active
        /// </summary>
        bool IsMonitoring { get; }

        /// <summary>
        /// Starts logging hardware data to CSV file
        /// </summary>
        /// <param name="filePath">Path to the CSV file</param>
        void StartLogging(string filePath);

        /// <summary>
        /// Stops logging hardware data
        /// </summary>
        void StopLogging();

        /// <summary>
        /// Gets whether logging is currently active
        /// </summary>
        bool IsLogging { get; }
    }
}
