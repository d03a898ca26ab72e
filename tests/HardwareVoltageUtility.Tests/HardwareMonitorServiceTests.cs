/*
 * Tests HardwareMonitorService by attaching fake hardware to Computer, starting the service and
 * collecting its DataUpdated snapshots in a blocking queue that the test thread waits on. With no
 * hardware attached, or when a device's Update throws, the snapshots are expected to hold
 * simulated values within fixed ranges. One sensor set is built so that each wrong choice of
 * sensor would give a different number. Other tests check that stopping ends publishing and that
 * the CSV log grows only while logging is on.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using HardwareVoltageUtility.Models;
using HardwareVoltageUtility.Services;
using OpenHardwareMonitor.Hardware;
using Xunit;

namespace HardwareVoltageUtility.Tests
{
    // Attached hardware is seen by every Computer, so these tests stay in one class, which xunit
    // runs one test at a time.
    public class HardwareMonitorServiceTests
    {
        private record Sensor(string Name, SensorType SensorType, float? Value) : ISensor;

        private class Hardware : IHardware
        {
            public Hardware(HardwareType hardwareType, params ISensor[] sensors)
            {
                HardwareType = hardwareType;
                Sensors = sensors;
            }

            public HardwareType HardwareType { get; }
            public ISensor[] Sensors { get; }
            public bool FailsToUpdate { get; init; }

            public void Update()
            {
                // A device whose Update throws lets a test check that the service falls back to
                // simulated readings.
                if (FailsToUpdate) throw new InvalidOperationException("driver fault");
            }
        }

        private static BlockingCollection<HardwareData> Subscribe(HardwareMonitorService service)
        {
            var snapshots = new BlockingCollection<HardwareData>();
            // The handler runs on whatever thread the service publishes from, and the blocking
            // collection hands each snapshot across to the test thread waiting in Next.
            service.DataUpdated += snapshots.Add;
            return snapshots;
        }

        private static HardwareData Next(BlockingCollection<HardwareData> snapshots)
        {
            // Each wait lasts at most 5000 ms, so a service that publishes nothing fails the test
            // with a message instead of hanging it.
            Assert.True(snapshots.TryTake(out var data, 5000), "no snapshot was published");
            return data!;
        }

        private static HardwareData FirstSnapshotWith(params IHardware[] attached)
        {
            // Hardware is attached before the service is created. It is detached in the finally
            // block, after the using has disposed the service, so later tests don't see it.
            foreach (var hardware in attached) Computer.Attach(hardware);
            try
            {
                using var service = new HardwareMonitorService();
                var snapshots = Subscribe(service);
                service.StartMonitoring(1000);
                return Next(snapshots);
            }
            finally
            {
                foreach (var hardware in attached) Computer.Detach(hardware);
            }
        }

        private static void AssertSimulated(HardwareData data)
        {
            // These are the ranges the simulated readings must fall in, and RAMTotal is expected
            // to be exactly 16.
            Assert.InRange(data.CPUTemperature, 30f, 70f);
            Assert.Equal(16f, data.RAMTotal);
            Assert.InRange(data.RAMUsed, 2f, 7f);
        }

        [Fact]
        public void StartedService_PublishesSimulatedSnapshots_AndNoneAfterStop()
        {
            using var service = new HardwareMonitorService();
            var snapshots = Subscribe(service);

            service.StartMonitoring(20);
            AssertSimulated(Next(snapshots));
            Next(snapshots);

            service.StopMonitoring();
            // After this sleep, the queue is drained, and a further 200 ms, ten 20 ms intervals,
            // must bring no new snapshot.
            Thread.Sleep(100); // a tick that was already running may still finish
            while (snapshots.TryTake(out _)) { }
            Thread.Sleep(200);

            Assert.False(service.IsMonitoring);
            Assert.Empty(snapshots);
        }

        [Fact]
        public void AttachedSensors_FillTheSnapshotByTheServiceRules()
        {
            // Each rule is checked against a decoy: a null CPU Package temperature before the 55
            // one, a hotter core at 70, a +12V rail, a per-core load of 90, a case fan and a GPU
            // memory voltage.
            var data = FirstSnapshotWith(
                new Hardware(HardwareType.CPU,
                    new Sensor("CPU Package", SensorType.Temperature, null),
                    new Sensor("CPU Package", SensorType.Temperature, 55f),
                    new Sensor("CPU Core #1", SensorType.Temperature, 70f),
                    new Sensor("+12V", SensorType.Voltage, 12f),
                    new Sensor("CPU Core", SensorType.Voltage, 1.2f),
                    new Sensor("CPU Core #1", SensorType.Load, 90f),
                    new Sensor("CPU Total", SensorType.Load, 40f),
                    new Sensor("CPU Package", SensorType.Power, 65f),
                    new Sensor("Case Fan", SensorType.Fan, 900f),
                    new Sensor("CPU Fan", SensorType.Fan, 1500f)),
                new Hardware(HardwareType.GPU,
                    new Sensor("GPU Core", SensorType.Temperature, 60f),
                    new Sensor("GPU Memory", SensorType.Voltage, 0.3f),
                    new Sensor("GPU Core", SensorType.Voltage, 0.95f),
                    new Sensor("GPU Core", SensorType.Load, 50f),
                    new Sensor("GPU Power", SensorType.Power, 120f),
                    new Sensor("GPU Fan", SensorType.Fan, 1100f)),
                new Hardware(HardwareType.RAM,
                    new Sensor("Used Memory", SensorType.SmallData, 8192f),
                    new Sensor("Available Memory", SensorType.SmallData, 8192f)));

            Assert.Equal(55f, data.CPUTemperature);
            Assert.Equal(1.2f, data.CPUVoltage);
            Assert.Equal(40f, data.CPULoad);
            Assert.Equal(65f, data.CPUPower);
            Assert.Equal(1500f, data.CPUFanRPM);
            Assert.Equal(60f, data.GPUTemperature);
            Assert.Equal(0.95f, data.GPUVoltage);
            Assert.Equal(50f, data.GPULoad);
            Assert.Equal(120f, data.GPUPower);
            Assert.Equal(1100f, data.GPUFanRPM);
            // Both RAM readings are 8192, so the expected 8 used, 16 total and 50% imply division
            // by 1024 and a total of used plus available: 8192 / 1024 = 8, 8 + 8 = 16, 8 / 16 =
            // 50%.
            Assert.Equal(8f, data.RAMUsed);
            Assert.Equal(16f, data.RAMTotal);
            Assert.Equal(50f, data.RAMUsagePercent);
        }

        [Fact]
        public void HardwareThatFailsToUpdate_GivesSimulatedValues()
        {
            // The reading of 99 lies outside 30–70, so passing the range check shows that the
            // failing device's values were not used.
            AssertSimulated(FirstSnapshotWith(
                new Hardware(HardwareType.CPU, new Sensor("CPU Package", SensorType.Temperature, 99f)) { FailsToUpdate = true }));
        }

        [Fact]
        public void Logging_WritesHeaderAndARowPerTick_UntilStopped()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(folder, "session.csv");
            using var service = new HardwareMonitorService();

            // A path inside a missing folder is expected to leave logging off rather than throw.
            service.StartLogging(Path.Combine(folder, "missing", "session.csv"));
            Assert.False(service.IsLogging);

            service.StartLogging(path);
            Assert.True(service.IsLogging);
            var snapshots = Subscribe(service);
            service.StartMonitoring(20);
            for (var i = 0; i < 3; i++) Next(snapshots);
            service.StopLogging();
            Assert.False(service.IsLogging);

            var lines = File.ReadAllLines(path);
            for (var i = 0; i < 3; i++) Next(snapshots);

            // Three more snapshots after StopLogging must leave the file exactly as it was.
            Assert.Equal(lines, File.ReadAllLines(path));
            Assert.StartsWith("Timestamp,CPU_Temp,CPU_Voltage", lines[0]);
            Assert.InRange(lines.Length, 4, 20);
            var row = lines[1].Split(',');
            // Each row has 14 columns, and column 10 holds the simulated total RAM, written as 16
            // with no decimals.
            Assert.Equal(14, row.Length);
            Assert.Equal("16", row[10]);
            Directory.Delete(folder, true);
        }
    }
}
