/*
 * Declares the program's per-user settings on ApplicationSettingsBase. Each property reads and
 * writes the base indexer under its own property name. Its default comes from the attribute
 * string, converted to the property's type, so "30" becomes 30.0 and "False" becomes false. The
 * whole program shares one instance, Default.
 */
using System.Configuration;

namespace HardwareVoltageUtility.Properties
{
    /// <summary>
    /// User settings, kept per user between runs; the defaults are those of
    /// SettingsViewModel.ResetDefaults.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized marks the shared instance for thread-safe access. The cast relies on it
        /// returning the instance it was given.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("Crosshair")]
        public string CrosshairStyle
        {
            // The unboxing cast expects the stored value to have exactly the property's type; a
            // value of any other type throws InvalidCastException here.
            get => (string)this[nameof(CrosshairStyle)];
            set => this[nameof(CrosshairStyle)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("30")]
        public double CrosshairSize
        {
            get => (double)this[nameof(CrosshairSize)];
            set => this[nameof(CrosshairSize)] = value;
        }

        /// <summary>
        /// The colour is kept as three separate channel integers, red 255 and green and blue 0 by
        /// default. Nothing here limits them to 0–255.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("255")]
        public int CrosshairColorR
        {
            get => (int)this[nameof(CrosshairColorR)];
            set => this[nameof(CrosshairColorR)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int CrosshairColorG
        {
            get => (int)this[nameof(CrosshairColorG)];
            set => this[nameof(CrosshairColorG)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int CrosshairColorB
        {
            get => (int)this[nameof(CrosshairColorB)];
            set => this[nameof(CrosshairColorB)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool HighPerformanceMode
        {
            get => (bool)this[nameof(HighPerformanceMode)];
            set => this[nameof(HighPerformanceMode)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool ShowGraphs
        {
            get => (bool)this[nameof(ShowGraphs)];
            set => this[nameof(ShowGraphs)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AutoStart
        {
            get => (bool)this[nameof(AutoStart)];
            set => this[nameof(AutoStart)] = value;
        }

        /// <summary>
        /// MainViewModel passes this value to StartMonitoring while it is being constructed.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("1000")]
        public int UpdateInterval
        {
            get => (int)this[nameof(UpdateInterval)];
            set => this[nameof(UpdateInterval)] = value;
        }

        /// <summary>
        /// DashboardViewModel compares temperatures with &gt;= against the thresholds held by
        /// SettingsVM, so with the default of 80 a CPU reading of exactly 80 already raises the
        /// alert.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("80")]
        public int CpuAlertThreshold
        {
            get => (int)this[nameof(CpuAlertThreshold)];
            set => this[nameof(CpuAlertThreshold)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("85")]
        public int GpuAlertThreshold
        {
            get => (int)this[nameof(GpuAlertThreshold)];
            set => this[nameof(GpuAlertThreshold)] = value;
        }
    }
}
