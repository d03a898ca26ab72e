// Stand-in for the OpenHardwareMonitor sensor library, which no package registry here serves.
// It replaces the sensor drivers, a device: a Computer reports the hardware attached to this
// machine with Computer.Attach, none unless a caller attaches some, so without it the program
// runs on its own simulated readings.
using System;
using System.Collections.Generic;

namespace OpenHardwareMonitor.Hardware
{
    public enum HardwareType
    {
        CPU,
        GPU,
        RAM
    }

    public enum SensorType
    {
        Voltage,
        Temperature,
        Load,
        Fan,
        Power,
        SmallData
    }

    public interface ISensor
    {
        string Name { get; }
        SensorType SensorType { get; }
        float? Value { get; }
    }

    public interface IHardware
    {
        HardwareType HardwareType { get; }
        ISensor[] Sensors { get; }

        /// <summary>
        /// Reads the sensors again.
        /// </summary>
        void Update();
    }

    public class Computer
    {
        private static readonly List<IHardware> AttachedHardware = new List<IHardware>();
        private bool _isOpen;

        /// <summary>
        /// The hardware attached to this machine while the computer is open; empty when closed.
        /// </summary>
        public IHardware[] Hardware
        {
            get
            {
                if (!_isOpen) return Array.Empty<IHardware>();
                lock (AttachedHardware) return AttachedHardware.ToArray();
            }
        }

        public static void Attach(IHardware hardware)
        {
            lock (AttachedHardware) AttachedHardware.Add(hardware);
        }

        public static void Detach(IHardware hardware)
        {
            lock (AttachedHardware) AttachedHardware.Remove(hardware);
        }

        /// <summary>
        /// Starts reporting hardware. The flag selects no other behaviour here.
        /// </summary>
        public void Open(bool remote) => _isOpen = true;

        public void Close() => _isOpen = false;
    }
}
