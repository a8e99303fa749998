// Stand-in for the driver: a bus of devices that each hold their lumen properties and their
// memory bank bytes. It is no model of a real driver.
using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// A device with its lumen properties and its memory banks of 256 bytes, all zero when new.
    /// </summary>
    public class StandInDevice : IDeviceProperties
    {
        private readonly Dictionary<UInt16, Byte[]> memoryBanks = new Dictionary<UInt16, Byte[]>();

        public StandInDevice(int minimumLumenLevel, int maximumLumenLevel, int lumenStepSize)
        {
            MinimumLumenLevel = minimumLumenLevel;
            MaximumLumenLevel = maximumLumenLevel;
            LumenStepSize = lumenStepSize;
            UnlockedBanks = new HashSet<UInt16>();
        }

        public int LumenStepSize { get; private set; }
        public int MinimumLumenLevel { get; private set; }
        public int MaximumLumenLevel { get; private set; }
        internal HashSet<UInt16> UnlockedBanks { get; private set; }

        /// <summary>
        /// Gets the bytes of a memory bank.
        /// </summary>
        public Byte[] MemoryBank(UInt16 bank)
        {
            Byte[] bytes;
            if (!memoryBanks.TryGetValue(bank, out bytes))
            {
                bytes = new Byte[256];
                memoryBanks.Add(bank, bytes);
            }
            return bytes;
        }
    }

    /// <summary>
    /// Devices by node address; a write lands only while the bank is unlocked.
    /// </summary>
    public class StandInDeviceBus : ICommunicationManager
    {
        private readonly Dictionary<int, StandInDevice> devices = new Dictionary<int, StandInDevice>();

        public void AddDevice(int address, StandInDevice device)
        {
            devices[address] = device;
        }

        public bool HasDevice(int address)
        {
            return devices.ContainsKey(address);
        }

        public Byte[] ReadMemoryBank(NetworkNode node, UInt16 bank, Byte offset, int length)
        {
            Byte[] bytes = new Byte[length];
            Array.Copy(Device(node).MemoryBank(bank), offset, bytes, 0, length);
            return bytes;
        }

        public void WriteMemoryBank(NetworkNode node, UInt16 bank, Byte offset, Byte[] data)
        {
            StandInDevice device = Device(node);
            if (device.UnlockedBanks.Contains(bank))
            {
                data.CopyTo(device.MemoryBank(bank), offset);
            }
        }

        public void UnlockMemoryBank(NetworkNode node, UInt16 bank)
        {
            Device(node).UnlockedBanks.Add(bank);
        }

        public void LockMemoryBank(NetworkNode node, UInt16 bank)
        {
            Device(node).UnlockedBanks.Remove(bank);
        }

        private StandInDevice Device(NetworkNode node)
        {
            StandInDevice device;
            if (node == null || !devices.TryGetValue(node.Address, out device))
            {
                throw new InvalidOperationException("No device at this address.");
            }
            return device;
        }
    }
}
