/*
 * Reads hardware sensors through OpenHardwareMonitor on a timer, builds one HardwareData snapshot
 * per tick, optionally appends it to a CSV log, stores it as the current reading and raises
 * DataUpdated. The constructor opens the sensor Computer, StartMonitoring starts the timer, and
 * StopMonitoring or Dispose stop it, with StopMonitoring also closing any log. Each device is
 * routed by its type name to a CPU, GPU or RAM extractor. When no CPU temperature or load is
 * found, or reading throws, simulated wave-shaped values fill the snapshot instead. _lockObject
 * guards the CSV writer and the current snapshot, which timer threads and callers share.
 */
using System;
using System.IO;
using System.Management;
using System.Threading;
using OpenHardwareMonitor.Hardware;
using HardwareVoltageUtility.Models;

namespace HardwareVoltageUtility.Services
{
    public class HardwareMonitorService : IHardwareMonitorService, IDisposable
    {
        /// <summary>
        /// Null if constructing it throws; UpdateData then skips the sensor loop, every field stays
        /// zero, and simulated values are used.
        /// </summary>
        private Computer? _computer;
        private Timer? _updateTimer;
        /// <summary>
        /// Set in the constructor so GetCurrentData has a value before the first tick; replaced as
        /// a whole by each tick, never edited in place.
        /// </summary>
        private HardwareData _currentData;
        /// <summary>
        /// Read by timer ticks without the lock; clearing it makes any tick that starts afterwards
        /// return before reading sensors.
        /// </summary>
        private bool _isMonitoring;
        private StreamWriter? _csvWriter;
        private bool _isLogging;
        private readonly object _lockObject = new object();
        private int _updateIntervalMs = 1000;
        private readonly Random _random = Random.Shared;

        public event Action<HardwareData>? DataUpdated;

        public bool IsMonitoring => _isMonitoring;
        public bool IsLogging => _isLogging;

        public HardwareMonitorService()
        {
            _currentData = new HardwareData();
            InitializeOpenHardwareMonitor();
        }

        private void InitializeOpenHardwareMonitor()
        {
            // Errors are swallowed so construction never fails here; the service then relies on
            // simulated data.
            try
            {
                _computer = new Computer();
                _computer.Open(false);
            }
            catch (Exception)
            {
            }
        }

        public void StartMonitoring(int intervalMs = 1000)
        {
            // A second call while running is ignored, so the interval from the first call stays in
            // effect.
            if (_isMonitoring) return;

            _updateIntervalMs = intervalMs;
            _isMonitoring = true;
            // Due time 0 makes the first reading immediate. A System.Threading.Timer does not wait
            // for a slow tick, so ticks may overlap: _csvWriter is used under the lock, and
            // Random.Shared is safe across threads.
            _updateTimer = new Timer(_ => UpdateData(), null, 0, _updateIntervalMs);
        }

        public void StopMonitoring()
        {
            // Cleared before the timer is disposed so that ticks starting after this point return
            // early in UpdateData.
            _isMonitoring = false;
            _updateTimer?.Dispose();
            _updateTimer = null;
            // Stopping monitoring also ends logging, so StartLogging must be called again after a
            // restart.
            StopLogging();
        }

        /// <summary>
        /// Closes a log that is already running, then overwrites any existing file at the path.
        /// If opening fails, logging simply stays off and no error reaches the caller.
        /// </summary>
        public void StartLogging(string filePath)
        {
            // StopLogging takes the same lock again; C# locks are reentrant on the owning thread,
            // so the nested call does not block.
            lock (_lockObject)
            {
                StopLogging();
                try
                {
                    _csvWriter = new StreamWriter(filePath);
                    _csvWriter.WriteLine("Timestamp,CPU_Temp,CPU_Voltage,CPU_Load,CPU_Power,GPU_Temp,GPU_Voltage,GPU_Load,GPU_Power,RAM_Used,RAM_Total,RAM_Usage_Percent,CPU_Fan_RPM,GPU_Fan_RPM");
                    // Set only after the header is written, so a failed open leaves IsLogging
                    // false.
                    _isLogging = true;
                }
                catch (Exception)
                {
                }
            }
        }

        public void StopLogging()
        {
            lock (_lockObject)
            {
                _csvWriter?.Close();
                _csvWriter = null;
                _isLogging = false;
            }
        }

        private void UpdateData()
        {
            // A tick queued before StopMonitoring can still run; this check drops it.
            if (!_isMonitoring) return;

            // The extractors treat a field still at zero as not yet set.
            var data = new HardwareData { Timestamp = DateTime.Now };

            try
            {
                if (_computer != null)
                {
                    foreach (var hardware in _computer.Hardware)
                    {
                        // Refreshes this device's sensor values before they are read below.
                        hardware.Update();

                        var hardwareType = hardware.HardwareType.ToString();
                        // The type is matched by substring of its enum name, and the first
                        // matching branch wins, so a name containing both CPU and GPU goes to the
                        // CPU extractor.
                        if (hardwareType.Contains("CPU"))
                        {
                            ExtractCPUData(hardware, data);
                        }
                        else if (hardwareType.Contains("GPU"))
                        {
                            ExtractGPUData(hardware, data);
                        }
                        else if (hardwareType.Contains("RAM") || hardwareType.Contains("Memory"))
                        {
                            ExtractRAMData(hardware, data);
                        }
                    }
                }

                // If we don't have real CPU data, generate realistic test data
                if (data.CPUTemperature == 0 && data.CPULoad == 0)
                {
                    // Overwrites every field, including any GPU or RAM values already read from
                    // real sensors this tick.
                    GenerateTestData(data);
                }
            }
            catch (Exception)
            {
                // Generate test data if hardware monitoring fails
                GenerateTestData(data);
            }

            // Log to CSV if enabled
            lock (_lockObject)
            {
                // The writer is checked again under the lock because StopLogging may have cleared
                // it after logging began.
                if (_isLogging && _csvWriter != null)
                {
                    try
                    {
                        // Columns follow the header order from StartLogging; the timestamp keeps
                        // only the time of day, and F0 rounds load, RAM and fan values, so 1234.6
                        // RPM is written as 1235.
                        _csvWriter.WriteLine($"{data.Timestamp:HH:mm:ss},{data.CPUTemperature:F1},{data.CPUVoltage:F3},{data.CPULoad:F0},{data.CPUPower:F1},{data.GPUTemperature:F1},{data.GPUVoltage:F3},{data.GPULoad:F0},{data.GPUPower:F1},{data.RAMUsed:F0},{data.RAMTotal:F0},{data.RAMUsagePercent:F0},{data.CPUFanRPM:F0},{data.GPUFanRPM:F0}");
                        // Flushing each row keeps the file current even if StopLogging is never
                        // called.
                        _csvWriter.Flush();
                    }
                    catch (Exception)
                    {
                        // Continue monitoring
                    }
                }
            }

            lock (_lockObject)
            {
                // Swapped under the same lock GetCurrentData uses.
                _currentData = data;
            }

            // Raised outside the lock on the timer's thread-pool thread, not the UI thread.
            DataUpdated?.Invoke(data);
        }

        /// <summary>
        /// Called once per CPU device on the same snapshot, so with several CPUs the first one to
        /// supply a value wins for fields guarded by the zero check, while load and fan take the
        /// last matching sensor.
        /// </summary>
        private void ExtractCPUData(IHardware hardware, HardwareData data)
        {
            foreach (var sensor in hardware.Sensors)
            {
                if (sensor.Value.HasValue)
                {
                    var name = sensor.Name.ToLower();
                    var value = sensor.Value.Value;

                    switch (sensor.SensorType)
                    {
                        case SensorType.Temperature:
                            if (data.CPUTemperature == 0) // Only set once
                                data.CPUTemperature = value;
                            break;
                        case SensorType.Voltage:
                            // A reading of 3.3 is skipped here, so a later 1.2 from the same
                            // device can still be taken.
                            if (data.CPUVoltage == 0 && value > 0.5f && value < 2.0f) // Reasonable CPU voltage
                                data.CPUVoltage = value;
                            break;
                        case SensorType.Load:
                            // The name is lowercased, so a sensor named "CPU Total" matches.
                            if (name.Contains("total")) // Use total CPU load, not individual cores
                                data.CPULoad = value;
                            break;
                        case SensorType.Power:
                            if (data.CPUPower == 0) // Only set once
                                data.CPUPower = value;
                            break;
                        case SensorType.Fan:
                            if (name.Contains("cpu"))
                                data.CPUFanRPM = value;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Every field keeps its first nonzero reading, so with two GPUs the first device fills the
        /// fields and the second only fills gaps.
        /// </summary>
        private void ExtractGPUData(IHardware hardware, HardwareData data)
        {
            foreach (var sensor in hardware.Sensors)
            {
                if (sensor.Value.HasValue)
                {
                    var value = sensor.Value.Value;

                    switch (sensor.SensorType)
                    {
                        case SensorType.Temperature:
                            if (data.GPUTemperature == 0) // Only set once
                                data.GPUTemperature = value;
                            break;
                        case SensorType.Voltage:
                            // Voltages of 0.5 or below are ignored; there is no upper bound as on
                            // the CPU side.
                            if (data.GPUVoltage == 0 && value > 0.5f) // Reasonable GPU voltage
                                data.GPUVoltage = value;
                            break;
                        case SensorType.Load:
                            if (data.GPULoad == 0) // Only set once
                                data.GPULoad = value;
                            break;
                        case SensorType.Power:
                            if (data.GPUPower == 0) // Only set once
                                data.GPUPower = value;
                            break;
                        case SensorType.Fan:
                            if (data.GPUFanRPM == 0) // Only set once
                                data.GPUFanRPM = value;
                            break;
                    }
                }
            }
        }

        private void ExtractRAMData(IHardware hardware, HardwareData data)
        {
            foreach (var sensor in hardware.Sensors)
            {
                if (sensor.Value.HasValue)
                {
                    var value = sensor.Value.Value;
                    var name = sensor.Name.ToLower();

                    switch (sensor.SensorType)
                    {
                        case SensorType.Load:
                            // RAM load is reported as a percentage (0-100)
                            if (name.Contains("memory"))
                                data.RAMUsagePercent = value;
                            break;
                        // Order matters: the total is "available" in GB plus whatever RAMUsed
                        // already holds, so "used" must arrive first. With 8192 MB used then
                        // 8192 MB available, RAMUsed becomes 8 and RAMTotal 16 GB.
                        case SensorType.SmallData:
                            if (name.Contains("used"))
                                data.RAMUsed = value / 1024f; // Convert MB to GB
                            else if (name.Contains("available"))
                                data.RAMTotal = value / 1024f + data.RAMUsed; // Convert MB to GB
                            break;
                    }
                }
            }

            // Calculate RAM usage percentage if not available from sensors
            if (data.RAMUsagePercent == 0 && data.RAMTotal > 0)
            {
                // Example: 6 GB used of 16 GB total gives 37.5.
                data.RAMUsagePercent = (data.RAMUsed / data.RAMTotal) * 100f;
            }
        }

        private void GenerateTestData(HardwareData data)
        {
            // Each value is a base plus a slow sine of the seconds since midnight plus random
            // jitter: with the sine at 1 and jitter near 5, CPU temperature reaches about 65.
            var time = DateTime.Now.TimeOfDay.TotalSeconds;

            data.CPUTemperature = (float)(45 + Math.Sin(time / 30) * 15 + _random.NextDouble() * 5);
            data.CPUVoltage = (float)(1.1 + Math.Sin(time / 45) * 0.1 + _random.NextDouble() * 0.05);
            // The sine can pull load below zero, as in 30 - 40 + 2 = -8, so it is clamped at 0;
            // GPU load below is clamped the same way.
            data.CPULoad = (float)Math.Max(0, 30 + Math.Sin(time / 20) * 40 + _random.NextDouble() * 10);
            data.CPUPower = (float)(45 + Math.Sin(time / 25) * 30 + _random.NextDouble() * 10);
            
            data.GPUTemperature = (float)(50 + Math.Sin(time / 35) * 15 + _random.NextDouble() * 5);
            data.GPUVoltage = (float)(0.9 + Math.Sin(time / 40) * 0.08 + _random.NextDouble() * 0.04);
            data.GPULoad = (float)Math.Max(0, 25 + Math.Sin(time / 22) * 35 + _random.NextDouble() * 10);
            data.GPUPower = (float)(65 + Math.Sin(time / 28) * 45 + _random.NextDouble() * 15);
            
            // The simulated RAM figures are in GB like real readings: 16 total, roughly 2 to 7 used.
            data.RAMTotal = 16f;
            data.RAMUsed = (float)(4 + Math.Sin(time / 60) * 2 + _random.NextDouble());
            // Example: 4 GB used of 16 gives 25.
            data.RAMUsagePercent = (data.RAMUsed / data.RAMTotal) * 100;
            
            data.CPUFanRPM = (float)(1200 + Math.Sin(time / 20) * 400 + _random.NextDouble() * 200);
            data.GPUFanRPM = (float)(1000 + Math.Sin(time / 25) * 300 + _random.NextDouble() * 150);
        }

        public HardwareData GetCurrentData()
        {
            lock (_lockObject)
            {
                return _currentData;
            }
        }

        /// <summary>
        /// Uses the first WMI Caption row; no row, a null caption or any exception falls back to
        /// the version from Environment.OSVersion.
        /// </summary>
        public string GetOSVersion()
        {
            try
            {
                // Try to get Windows version from WMI
                using var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
                foreach (ManagementObject obj in searcher.Get())
                {
                    // Returns inside the loop, so only the first result is used.
                    return obj["Caption"]?.ToString() ?? $"Windows {Environment.OSVersion.Version}";
                }
                return $"Windows {Environment.OSVersion.Version}";
            }
            catch
            {
                return $"Windows {Environment.OSVersion.Version}";
            }
        }

        public string GetCPUModel()
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_Processor");
                foreach (ManagementObject obj in searcher.Get())
                {
                    // Only the first processor row is used, with surrounding spaces trimmed.
                    return obj["Name"]?.ToString()?.Trim() ?? "Unknown CPU";
                }
                return "Unknown CPU";
            }
            catch
            {
                return "Unknown CPU";
            }
        }

        /// <summary>
        /// Stops the timer and logging before closing the sensor Computer; each step checks for
        /// null, so a second call does nothing more.
        /// </summary>
        public void Dispose()
        {
            StopMonitoring();
            _computer?.Close();
            _computer = null;
            GC.SuppressFinalize(this);
        }
    }
}
