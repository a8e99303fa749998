/*
 * Moves the lumen selection settings between the view model, saved files and the device. Data is
 * the live model and ScriptReadData is the temporary model that device reads fill in.
 * ReadConfiguration and WriteConfiguration run the MemoryBankController script once for each of
 * the three item names. HandleFeatureDataReceived uses those same names to pick which temporary
 * value to update. GetFeatureData saves one single-row table per item, and SetFeatureData reads
 * those tables back into a clone of the model, rescaling the lumen level by the output ratio.
 */
using System.Data;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureLumenSelection
{
    internal class LumenSelectionDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Constructor of Data Handler
        /// </summary>
        /// <param name="viewModel"></param>
        public LumenSelectionDataHandler(FeatureViewModel viewModel) : base(viewModel, Utility.FeatureSet.LumenSelection)
        {
        }

        /// <summary>
        /// Gets the model of the feature
        /// </summary>
        private LumenSelectionViewModelData Data
        {
            // Uses an "as" cast, so this returns null rather than throwing when Model is not a
            // LumenSelectionViewModelData.
            get
            {
                return Model as LumenSelectionViewModelData;
            }
        }

        /// <summary>
        /// Gets the temp model of the feature
        /// </summary>
        private LumenSelectionViewModelData ScriptReadData
        {
            get
            {
                // TempModel is the model that device reads write into, so
                // HandleFeatureDataReceived updates this one and never Data.
                return TempModel as LumenSelectionViewModelData;
            }
        }

        /// <summary>
        /// Indicates whether data are valid to save as file
        /// </summary>
        /// <returns>True if data are valid to save as file and false if data are not valid to save as file</returns>
        public bool IsDataValidForSaving()
        {
            // GetFeatureData checks the same IsValid flag, so a false result here means it would
            // save no items.
            return Model.IsValid;
        }

        /// <summary>
        /// Gets the feature data
        /// </summary>
        /// <param name="allowSaving">Indicates whether saving should be allowed</param>
        /// <returns>Feature data</returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            // The container is built first, so the invalid and not-allowed paths still return the
            // id, extension and version, just with no items.
            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

            if (!Data.IsValid)
            {
                // An invalid model reports an error, while allowSaving being false below returns
                // the same empty result silently.
                InvokeErrorMessage(ApplicationStrings.DataHandler_Error_NotAllowedSaving, null);
                return featureData;
            }

            if (!allowSaving)
            {
                return featureData;
            }

            // Each item becomes a table with one column and one row, all three named by the item
            // key; SetFeatureData reads row 0 of that column back.
            DataTable lumenCorrectionEnabledData=new DataTable(FeatureSet.LumenSelection.LumenCorrectionEnabled);
            lumenCorrectionEnabledData.Columns.Add(FeatureSet.LumenSelection.LumenCorrectionEnabled,typeof(bool));
            lumenCorrectionEnabledData.Rows.Add(Data.LumenCorrectionEnabled.Value);
            FeatureItemData lumenCorrectionEnabledFeatureData = new FeatureItemData()
            {
                ItemName = FeatureSet.LumenSelection.LumenCorrectionEnabled,
                FeatureData = lumenCorrectionEnabledData
            };
            featureData.ItemData.Add(lumenCorrectionEnabledFeatureData.ItemName, lumenCorrectionEnabledFeatureData);


            DataTable lumenLevelData = new DataTable(FeatureSet.LumenSelection.LumenLevel);
            lumenLevelData.Columns.Add(FeatureSet.LumenSelection.LumenLevel, typeof(int));
            // Saves GuiLumenLevel rather than LumenLevel.Value, and SetFeatureData turns it back
            // by scaling with the saved output ratio.
            lumenLevelData.Rows.Add(Data.GuiLumenLevel);
            FeatureItemData lumenLevelFeatureData = new FeatureItemData()
            {
                ItemName = FeatureSet.LumenSelection.LumenLevel,
                FeatureData = lumenLevelData
            };
            featureData.ItemData.Add(lumenLevelFeatureData.ItemName, lumenLevelFeatureData);


            DataTable outputRatioData=new DataTable(FeatureSet.LumenSelection.LuminaireOutputRatio);
            outputRatioData.Columns.Add(FeatureSet.LumenSelection.LuminaireOutputRatio,typeof(int));
            outputRatioData.Rows.Add(Data.LuminaireOutputRatio.Value);
            FeatureItemData outputRatioFeatureData = new FeatureItemData()
            {
                ItemName = FeatureSet.LumenSelection.LuminaireOutputRatio,
                FeatureData = outputRatioData
            };
            featureData.ItemData.Add(outputRatioFeatureData.ItemName, outputRatioFeatureData);

            return featureData;
        }

        /// <summary>
        /// Sets the feature data
        /// </summary>
        /// <param name="data">Feature data</param>
        /// <param name="allowLoadingEnabled">Indicates whether loading of "enabled" values should be allowed</param>
        /// <param name="allowLoadingConfiguration">Indicates whether loading of configuration should be allowed</param>
        /// <returns>View model or null if provided data are not valid</returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // All three items must be present; if any is missing an error is raised, null is
            // returned and Data is left unchanged.
            if (!data.ItemData.ContainsKey(FeatureSet.LumenSelection.LumenCorrectionEnabled)
               || !data.ItemData.ContainsKey(FeatureSet.LumenSelection.LumenLevel)
               || !data.ItemData.ContainsKey(FeatureSet.LumenSelection.LuminaireOutputRatio))
            {
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
                return null;
            }

            // Changes go to a clone, so Data stays as it was until the caller takes the returned
            // model.
            var model = Data.Clone() as LumenSelectionViewModelData;

            // If configuration loading is off, the clone is returned validated but with its values
            // unchanged.
            if (allowLoadingConfiguration)
            {
                var lumenCorrectionEnabled = data.ItemData[FeatureSet.LumenSelection.LumenCorrectionEnabled];
                // The unbox cast needs the stored value to be a bool, which matches the column
                // type GetFeatureData writes.
                model.LumenCorrectionEnabled.Value = (bool)lumenCorrectionEnabled.FeatureData.Rows[0][FeatureSet.LumenSelection.LumenCorrectionEnabled];
                model.InitialLoad = true;

                var outputRatio = data.ItemData[FeatureSet.LumenSelection.LuminaireOutputRatio];
                model.LuminaireOutputRatio.Value = (int)outputRatio.FeatureData.Rows[0][FeatureSet.LumenSelection.LuminaireOutputRatio];

                var lumenLevel = data.ItemData[FeatureSet.LumenSelection.LumenLevel];
                // Undoes the GUI scaling with integer division: a saved level of 60 with ratio 80
                // gives 60 * 100 / 80 = 75, and 50 with ratio 80 gives 62 because the fraction is
                // dropped. A ratio of 0 throws DivideByZeroException.
                model.LumenLevel.Value = (int)lumenLevel.FeatureData.Rows[0][FeatureSet.LumenSelection.LumenLevel] * 100 / (int)outputRatio.FeatureData.Rows[0][FeatureSet.LumenSelection.LuminaireOutputRatio];
            }

            // Validate runs whether or not values were loaded, so the returned model carries fresh
            // status for every parameter.
            model.Validate();
            return model;
        }

        /// <summary>
        /// Reads and save current configuration from system
        /// </summary>
        public override void ReadConfiguration()
        {
            // The cast needs Script to be a MemoryBankController, which is what
            // FeatureLumenSelection.GetScript creates for the lumen selection script id.
            var lumenSelectionScript = (MemoryBankController)Script;
            // Each item name passed here matches a branch in HandleFeatureDataReceived, which
            // stores the value that comes back in ScriptReadData.
            ExecuteReadWriteFunction(() => lumenSelectionScript.GetCorrectionValue(ReadNode),FeatureSet.LumenSelection.LumenCorrectionEnabled);
            ExecuteReadWriteFunction(() => lumenSelectionScript.GetLumenLevelValue(ReadNode),FeatureSet.LumenSelection.LumenLevel);
            ExecuteReadWriteFunction(() => lumenSelectionScript.GetRatioValue(ReadNode),FeatureSet.LumenSelection.LuminaireOutputRatio);
            // InitialLoad is set on the temporary model only after all three reads have been
            // issued.
            ScriptReadData.InitialLoad = true;
        }

        /// <summary>
        /// Writes and save new configuration to system
        /// </summary>
        public override void WriteConfiguration()
        {
            var lumenSelectionScript = (MemoryBankController)Script;
            // The written level is LumenLevel.Value, not the GuiLumenLevel that GetFeatureData
            // saves to files.
            ExecuteReadWriteFunction(()=>lumenSelectionScript.SetCorrectionValue(Data.LumenCorrectionEnabled.Value,WriteNode),FeatureSet.LumenSelection.LumenCorrectionEnabled);
            ExecuteReadWriteFunction(()=>lumenSelectionScript.SetLumenLevelValue(Data.LumenLevel.Value,WriteNode),FeatureSet.LumenSelection.LumenLevel);
            ExecuteReadWriteFunction(()=>lumenSelectionScript.SetRatioValue(Data.LuminaireOutputRatio.Value,WriteNode),FeatureSet.LumenSelection.LuminaireOutputRatio);
        }

        /// <summary>
        /// Handles received feature data
        /// </summary>
        /// <param name="featureName">Item name of received feature data</param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            // Only row 0 of the returned table is read. A name that matches none of the three
            // branches is fetched but ignored.
            DataTable table = Script.GetData(featureName);
            if(featureName==FeatureSet.LumenSelection.LumenCorrectionEnabled)
            {
                // Field<bool> throws InvalidCastException if the cell holds DBNull.
                ScriptReadData.LumenCorrectionEnabled.Value = table.Rows[0].Field<bool>(FeatureSet.LumenSelection.LumenCorrectionEnabled);
            }
            else if(featureName==FeatureSet.LumenSelection.LumenLevel)
            {
                // InitialRead is set before the level is assigned, so it is already true when the
                // new value is stored.
                ScriptReadData.InitialRead = true;
                ScriptReadData.LumenLevel.Value = table.Rows[0].Field<int>(FeatureSet.LumenSelection.LumenLevel);
            }
            else if (featureName == FeatureSet.LumenSelection.LuminaireOutputRatio)
            {
                ScriptReadData.LuminaireOutputRatio.Value = table.Rows[0].Field<int>(FeatureSet.LumenSelection.LuminaireOutputRatio);
            }
        }
    }
}
