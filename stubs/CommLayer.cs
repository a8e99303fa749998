// Stand-in for the host program's communication layer (CommLayer, CommLayerInterface), its network
// layout (NetworkLayout) and its device layer (DeviceLayerInterface).
using System;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// Handles the communication between the PC and the devices.
    /// </summary>
    public interface ICommunicationManager
    {
        Byte[] ReadMemoryBank(NetworkNode node, UInt16 bank, Byte offset, int length);
        void WriteMemoryBank(NetworkNode node, UInt16 bank, Byte offset, Byte[] data);
        void UnlockMemoryBank(NetworkNode node, UInt16 bank);
        void LockMemoryBank(NetworkNode node, UInt16 bank);
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// A reply of a device.
    /// </summary>
    public class CommunicationMessage
    {
        public CommunicationMessage(Byte[] data)
        {
            Data = data;
        }

        public Byte[] Data { get; private set; }
    }

    public enum ReadWriteStatus
    {
        Read,
        Write
    }

    /// <summary>
    /// Texts of the communication layer.
    /// </summary>
    public static class CommunicationManagerStrings
    {
        public static string NodeVariableName_MinValue { get { return "minimum value"; } }
        public static string NodeVariableName_MaxValue { get { return "maximum value"; } }
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// A device in the network, known by its address.
    /// </summary>
    public class NetworkNode
    {
        public NetworkNode(int address)
        {
            Address = address;
        }

        public int Address { get; private set; }
    }
}

namespace DeviceLayerInterface
{
    /// <summary>
    /// The lumen properties of a device.
    /// </summary>
    public interface IDeviceProperties
    {
        int LumenStepSize { get; }
        int MinimumLumenLevel { get; }
        int MaximumLumenLevel { get; }
    }
}
