// Stand-in for the host program's FeatureGenerics.Scripts: the base of a device script. Actions run
// at once instead of in the host's queue.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureGenerics.Scripts
{
    /// <summary>
    /// Keeps the feature's data by item name and reads and writes memory banks through the
    /// communication manager.
    /// </summary>
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager commManager;

        protected FeatureScript(ICommunicationManager commManager)
        {
            this.commManager = commManager;
            FeatureData = new Dictionary<string, DataTable>();
        }

        /// <summary>
        /// Raised with the item name when a read of that item is done.
        /// </summary>
        public event Action<string> FeatureDataReceived;

        protected Dictionary<string, DataTable> FeatureData { get; private set; }

        public DataTable GetData(string itemName)
        {
            return FeatureData[itemName];
        }

        public virtual List<UInt16> UsedMemoryBanks()
        {
            return new List<UInt16>();
        }

        /// <summary>
        /// Runs the action; after a read, tells that the item's data arrived.
        /// </summary>
        protected void QueueAction(Action action, string itemName, ReadWriteStatus status, NetworkNode node)
        {
            action();
            if (status == ReadWriteStatus.Read && FeatureDataReceived != null)
            {
                FeatureDataReceived(itemName);
            }
        }

        protected void ReadMemoryBank(UInt16 bank, Byte offset, int length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(new CommunicationMessage(commManager.ReadMemoryBank(node, bank, offset, length)));
        }

        protected void WriteMemoryBank(UInt16 bank, Byte offset, Byte[] data, NetworkNode node)
        {
            commManager.WriteMemoryBank(node, bank, offset, data);
        }

        protected void UnlockMemoryBank(UInt16 bank, NetworkNode node)
        {
            commManager.UnlockMemoryBank(node, bank);
        }

        protected void LockMemoryBank(UInt16 bank, NetworkNode node)
        {
            commManager.LockMemoryBank(node, bank);
        }
    }
}
