using System;

namespace HardwareVoltageUtility.Models
{
    /// <summary>
    /// Stores hardware monitoring data
    /// </summary>
    public class HardwareData
    {
        /// <summary>
        /// Timestamp of the data sample
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// CPU temperature in Celsius
        /// </summary>
        public float CPUTemperature { get; set; }

        /// <summary>
        /// CPU core voltage in Volts
        /// </summary>
        public float CPUVoltage { get; set; }

        /// <summary>
        /// CPU usage percentage
        /// </summary>
        public float CPULoad { get; set; }

        /// <summary>
        /// CPU power consumption in Watts
        /// </summary>
        public float CPUPower { get; set; }

        /// <summary>
        /// GPU temperature in Celsius
        /// </summary>
        public float GPUTemperature { get; set; }

        /// <summary>
        /// GPU core voltage in Volts
        /// </summary>
        public float GPUVoltage { get; set; }

        /// <summary>
        /// GPU usage percentage
        /// </summary>
        public float GPULoad { get; set; }

        /// <summary>
        /// GPU power consumption in Watts
        /// </summary>
        public float GPUPower { get; set; }

        /// <summary>
        /// RAM used in GB
        /// </summary>
        public float RAMUsed { get; set; }

        /// <summary>
        /// Total RAM in GB
        /// </summary>
        public float RAMTotal { get; set; }

        /// <summary>
        /// RAM usage percentage
        /// </summary>
        public float RAMUsagePercent { get; set; }

        /// <summary>
        /// CPU fan speed in RPM
        /// </summary>
        public float CPUFanRPM { get; set; }

        /// <summary>
        /// GPU fan speed in RPM
        /// </summary>
        public float GPUFanRPM { get; set; }
    }
}
