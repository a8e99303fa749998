/*
 * Base for lumen selection feature scripts that read and write three values on a network node: the
 * lumen correction flag, the lumen level and the luminaire output ratio. The constructor registers
 * one single-column DataTable per value in FeatureData, keyed by the FeatureSet name. Each Get or
 * Set method clears that value's table and queues a read or write through QueueAction. The
 * transfer itself is left to the derived class's abstract Read, Write and Receive methods. The Add
 * row helpers append values to the same tables.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using System.Data;
using FeatureGenerics.Scripts;
using Utility;

internal abstract class LumenSelectionScriptBase : FeatureScript
{
    protected LumenSelectionScriptBase(ICommunicationManager commManager)
        : base(commManager)
    {
        // FeatureData definition
        DataTable lumenCorrectionEnabledTable = new DataTable(FeatureSet.LumenSelection.LumenCorrectionEnabled);
        // For each value, the table name, column name and FeatureData key are the same string, so
        // the Get, Set and Add row methods all reach one table through one key. The flag column is
        // Boolean and the level and ratio columns are Int32.
        lumenCorrectionEnabledTable.Columns.Add(FeatureSet.LumenSelection.LumenCorrectionEnabled, typeof(Boolean));
        FeatureData.Add(FeatureSet.LumenSelection.LumenCorrectionEnabled, lumenCorrectionEnabledTable);

        DataTable lumenLevelTable = new DataTable(FeatureSet.LumenSelection.LumenLevel);
        lumenLevelTable.Columns.Add(FeatureSet.LumenSelection.LumenLevel, typeof(Int32));
        FeatureData.Add(FeatureSet.LumenSelection.LumenLevel, lumenLevelTable);

        DataTable luminaireRatioTable = new DataTable(FeatureSet.LumenSelection.LuminaireOutputRatio);
        luminaireRatioTable.Columns.Add(FeatureSet.LumenSelection.LuminaireOutputRatio, typeof(Int32));
        FeatureData.Add(FeatureSet.LumenSelection.LuminaireOutputRatio, luminaireRatioTable);
    }

    #region Actions

    /// <summary>
    /// Derived classes implement these. The Get methods wrap them in lambdas, so they run only when
    /// QueueAction invokes the action and not during the Get call itself.
    /// </summary>
    protected abstract void ReadCorrectionValue(NetworkLayout.NetworkNode node);
    protected abstract void ReadLumenLevelValue(NetworkLayout.NetworkNode node);
    protected abstract void ReadRatioValue(NetworkLayout.NetworkNode node);

    /// <summary>
    /// Empties the cached value first, then queues the read with Read status, so the cache stays
    /// empty until a reply fills it again.
    /// </summary>
    internal void GetCorrectionValue(NetworkLayout.NetworkNode node)
    {
        // Reset FeatureData
        FeatureData[FeatureSet.LumenSelection.LumenCorrectionEnabled].Clear();

        // Queue action
        QueueAction(() => ReadCorrectionValue(node), FeatureSet.LumenSelection.LumenCorrectionEnabled, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Same pattern as GetCorrectionValue, applied to the lumen level table.
    /// </summary>
    internal void GetLumenLevelValue(NetworkLayout.NetworkNode node)
    {
        // Reset FeatureData
        FeatureData[FeatureSet.LumenSelection.LumenLevel].Clear();

        // Queue action
        QueueAction(() => ReadLumenLevelValue(node), FeatureSet.LumenSelection.LumenLevel, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Same pattern as GetCorrectionValue, applied to the luminaire output ratio table.
    /// </summary>
    internal void GetRatioValue(NetworkLayout.NetworkNode node)
    {
        // Reset FeatureData
        FeatureData[FeatureSet.LumenSelection.LuminaireOutputRatio].Clear();

        // Queue action
        QueueAction(() => ReadRatioValue(node), FeatureSet.LumenSelection.LuminaireOutputRatio, ReadWriteStatus.Read, node);
    }

    protected abstract void WriteCorrectionValue(Boolean lumenCorrectionEnabled, NetworkLayout.NetworkNode node);
    /// <summary>
    /// The lambda captures the flag and the node. The table is cleared and the write is queued with
    /// Write status.
    /// </summary>
    internal void SetCorrectionValue(Boolean lumenCorrectionEnabled, NetworkLayout.NetworkNode node)
    {
        // Reset FeatureData
        FeatureData[FeatureSet.LumenSelection.LumenCorrectionEnabled].Clear();

        // Queue action
        QueueAction(() => WriteCorrectionValue(lumenCorrectionEnabled, node), FeatureSet.LumenSelection.LumenCorrectionEnabled, ReadWriteStatus.Write, node);
    }

    protected abstract void WriteLumenLevelValue(Int32 lumenLevel, NetworkLayout.NetworkNode node);
    internal void SetLumenLevelValue(Int32 lumenLevel, NetworkLayout.NetworkNode node)
    {
        // Only negative levels are rejected here: 0 passes, and no upper limit is checked. The
        // check runs before the clear, so a rejected value leaves the cached table as it was.
        if (lumenLevel < 0)
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, CommunicationManagerStrings.NodeVariableName_MinValue, CommunicationManagerStrings.NodeVariableName_MaxValue));

        // Reset FeatureData
        FeatureData[FeatureSet.LumenSelection.LumenLevel].Clear();

        // Queue action
        QueueAction(() => WriteLumenLevelValue(lumenLevel, node), FeatureSet.LumenSelection.LumenLevel, ReadWriteStatus.Write, node);
    }

    protected abstract void WriteRatioValue(Int32 luminaireOutputRatio, NetworkLayout.NetworkNode node);
    internal void SetRatioValue(Int32 luminaireOutputRatio, NetworkLayout.NetworkNode node)
    {
        // Accepts 1 to 100 inclusive, so 0 and 101 both throw. As with the level, the check comes
        // before the clear.
        if (luminaireOutputRatio < 1 || luminaireOutputRatio > 100)
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, CommunicationManagerStrings.NodeVariableName_MinValue, CommunicationManagerStrings.NodeVariableName_MaxValue));

        // Reset FeatureData
        FeatureData[FeatureSet.LumenSelection.LuminaireOutputRatio].Clear();

        // Queue action
        QueueAction(() => WriteRatioValue(luminaireOutputRatio, node), FeatureSet.LumenSelection.LuminaireOutputRatio, ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Derived classes handle the incoming reply message for each value here.
    /// </summary>
    protected abstract void ReceiveCorrectionMessage(CommunicationMessage message);
    protected abstract void ReceiveLumenLevelMessage(CommunicationMessage message);
    protected abstract void ReceiveRatioMessage(CommunicationMessage message);
    #endregion

    #region FeatureConverters

    /// <summary>
    /// Each call appends one single-cell row without removing earlier ones; only the Get and Set
    /// methods empty the table.
    /// </summary>
    protected void AddCorrectionRow(Boolean lumenCorrectionEnabled)
    {
        FeatureData[FeatureSet.LumenSelection.LumenCorrectionEnabled].Rows.Add(new object[1] { lumenCorrectionEnabled });
    }

    /// <summary>
    /// Appends one Int32 row to the lumen level table.
    /// </summary>
    protected void AddLumenLevelRow(Int32 lumenLevel)
    {
        FeatureData[FeatureSet.LumenSelection.LumenLevel].Rows.Add(new object[1] { lumenLevel });
    }

    /// <summary>
    /// Appends one Int32 row to the luminaire output ratio table.
    /// </summary>
    protected void AddRatioRow(Int32 luminaireOutputRatio)
    {
        FeatureData[FeatureSet.LumenSelection.LuminaireOutputRatio].Rows.Add(new object[1] { luminaireOutputRatio });
    }

    #endregion
}
