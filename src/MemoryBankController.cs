/*
 * Reads and writes three per-node settings (a correction flag, a lumen level and a ratio) at
 * separate offsets of a single memory bank. Each read names an offset, a byte length and the
 * handler that decodes the reply. The handlers pass the decoded value to an Add…Row method. Each
 * write unlocks the bank, writes the bytes and locks it again.
 */
using CommLayer;
using NetworkLayout;
using System.Collections.Generic;
using CommLayerInterface;
using System;

internal class MemoryBankController : LumenSelectionScriptBase
{
    public MemoryBankController(ICommunicationManager commManager) : base(commManager)
    {

    }

    /// <summary>
    /// Reports the one bank that every read and write in this class addresses.
    /// </summary>
    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16>() { (UInt16)ConstantProvider.ce(6) };
    }

    protected override void ReadCorrectionValue(NetworkNode node)
    {
        // Reads one byte at the correction offset; ReceiveCorrectionMessage decodes the reply.
        ReadMemoryBank((UInt16)ConstantProvider.ce(6), (Byte)ConstantProvider.ce(7), 1, ReceiveCorrectionMessage, node);
    }

    protected override void ReadLumenLevelValue(NetworkNode node)
    {
        ReadMemoryBank((UInt16)ConstantProvider.ce(6), (Byte)ConstantProvider.ce(4), 2, ReceiveLumenLevelMessage, node);
    }

    protected override void ReadRatioValue(NetworkNode node)
    {
        ReadMemoryBank((UInt16)ConstantProvider.ce(6), (Byte)ConstantProvider.ce(8), 1, ReceiveRatioMessage, node);
    }

    protected override void WriteCorrectionValue(bool lumenCorrectionEnabled, NetworkNode node)
    {
        Byte value = lumenCorrectionEnabled ? (Byte)1 : (Byte)0;
        UnlockMemoryBank((UInt16)ConstantProvider.ce(6), node);
        WriteMemoryBank((UInt16)ConstantProvider.ce(6), (Byte)ConstantProvider.ce(7), new Byte[] { value }, node);
        LockMemoryBank((UInt16)ConstantProvider.ce(6), node);
    }

    protected override void WriteLumenLevelValue(Int32 value, NetworkNode node)
    {
        // Stores the level as two big-endian bytes: 300 becomes 0x012C and is written as {0x01,
        // 0x2C}. Convert.ToUInt16 throws OverflowException outside 0–65535.
        Byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(bytes);
        }
        UnlockMemoryBank((UInt16)ConstantProvider.ce(6), node);
        WriteMemoryBank((UInt16)ConstantProvider.ce(6), (Byte)ConstantProvider.ce(4), bytes, node);
        LockMemoryBank((UInt16)ConstantProvider.ce(6), node);
    }

    protected override void WriteRatioValue(Int32 value, NetworkNode node)
    {
        UnlockMemoryBank((UInt16)ConstantProvider.ce(6), node);
        // The cast keeps only the low byte, so 258 is written as 2.
        WriteMemoryBank((UInt16)ConstantProvider.ce(6), (Byte)ConstantProvider.ce(8), new Byte[] { (Byte)value }, node);
        LockMemoryBank((UInt16)ConstantProvider.ce(6), node);
    }

    protected override void ReceiveCorrectionMessage(CommunicationMessage message)
    {
        // Any nonzero first byte decodes as true.
        AddCorrectionRow(BitConverter.ToBoolean(message.Data, 0));
    }

    protected override void ReceiveLumenLevelMessage(CommunicationMessage message)
    {
        // Swaps the two reply bytes, so {0x01, 0x2C} becomes {0x2C, 0x01} and reads as 300 on a
        // little-endian host.
        Byte[] bytes = new Byte[2];
        bytes[0] = message.Data[1];
        bytes[1] = message.Data[0];
        AddLumenLevelRow(BitConverter.ToUInt16(bytes, 0));
    }

    protected override void ReceiveRatioMessage(CommunicationMessage message)
    {
        AddRatioRow(message.Data[0]);
    }
}
