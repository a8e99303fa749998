/*
 * Exercises the lumen selection plug-in through its public entry points: the plug-in supplies a
 * view model, a script bound to a StandInDeviceBus and a data handler, and each test drives one of
 * them against a StandInDevice registered at address 1. Handler() wires the data handler the way a
 * host would, and every error message it raises lands in a shared list that tests count. Device
 * tests set the raw bytes of memory bank 6 and check what ReadConfiguration and WriteConfiguration
 * make of them, while file tests round-trip values through single-cell DataTables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureLumenSelection;
using NetworkLayout;
using Utility;
using Xunit;

namespace FeatureLumenSelection.Tests
{
    /// <summary>
    /// Runs each job of the plug-in as the host joins it: the plug-in hands out the view model, the
    /// script on the stand-in device bus and the data handler.
    /// </summary>
    public class LumenSelectionTests
    {
        /// <summary>
        /// Memory bank the plug-in's script reads and writes; tests index its bytes directly, with
        /// the level at offsets 4 and 5 (high byte first), correction at 7 and output ratio at 8.
        /// </summary>
        private const UInt16 Bank = 6;

        private readonly FeatureLumenSelection plugin = new FeatureLumenSelection();
        private readonly StandInDeviceBus bus = new StandInDeviceBus();
        /// <summary>
        /// Arguments are minimum level, maximum level and step, as the InitializeViewModel test
        /// shows with 1000, 8000 and 50.
        /// </summary>
        private readonly StandInDevice device = new StandInDevice(0, 10000, 25);
        private readonly LumenSelectionViewModelData viewModel;
        /// <summary>
        /// Collects each message raised through ErrorMessage; tests assert on its count to see how
        /// many values were refused.
        /// </summary>
        private readonly List<string> errors = new List<string>();
        private FeatureDataHandlerBase handler;

        public LumenSelectionTests()
        {
            bus.AddDevice(1, device);
            viewModel = (LumenSelectionViewModelData)plugin.GetViewModel(1);
        }

        /// <summary>
        /// Builds a fresh data handler for the shared view model and keeps it in the field, so a
        /// test can later reach TempModel or run it again. Both read and write go to node 1, the
        /// address the device was added under in the constructor.
        /// </summary>
        private FeatureDataHandlerBase Handler()
        {
            handler = plugin.GetDataHandler(viewModel);
            handler.Script = plugin.GetScript(FeatureSet.LumenSelection.LumenSelectionScriptId, bus);
            handler.ErrorMessage += (message, itemName) => errors.Add(message);
            handler.ReadNode = new NetworkNode(1);
            handler.WriteNode = new NetworkNode(1);
            return handler;
        }

        /// <summary>
        /// Builds file content in the shape GetFeatureData emits: one single-row table per item,
        /// with table and column named after the item.
        /// </summary>
        private static FeatureData File(bool correction, int level, int ratio)
        {
            FeatureData data = new FeatureData(FeatureSet.LumenSelection.FeatureId, null, 1);
            Add(data, FeatureSet.LumenSelection.LumenCorrectionEnabled, typeof(bool), correction);
            Add(data, FeatureSet.LumenSelection.LumenLevel, typeof(int), level);
            Add(data, FeatureSet.LumenSelection.LuminaireOutputRatio, typeof(int), ratio);
            return data;
        }

        private static void Add(FeatureData data, string itemName, Type type, object value)
        {
            DataTable table = new DataTable(itemName);
            table.Columns.Add(itemName, type);
            table.Rows.Add(value);
            data.ItemData.Add(itemName, new FeatureItemData() { ItemName = itemName, FeatureData = table });
        }

        [Fact]
        public void PluginHandsOutScriptForItsIdAndViewModelWithDefaults()
        {
            Assert.Equal(FeatureSet.LumenSelection.FeatureId, plugin.FeatureId);
            Assert.NotNull(plugin.GetScript(FeatureSet.LumenSelection.LumenSelectionScriptId, bus));
            Assert.Null(plugin.GetScript("OtherScript", bus));
            Assert.True(viewModel.LumenCorrectionEnabled.Value);
            // The default level 10000 sits at the top of the 0 to 10000 range before any device
            // has set it.
            Assert.Equal(new[] { 10000, 0, 10000 }, new[] { viewModel.LumenLevel.Value, viewModel.LumenLevel.Min, viewModel.LumenLevel.Max });
            Assert.Equal(new[] { 100, 0, 100 }, new[] { viewModel.LuminaireOutputRatio.Value, viewModel.LuminaireOutputRatio.Min, viewModel.LuminaireOutputRatio.Max });
            Assert.IsAssignableFrom<IFileDataHandler>(plugin.GetDataHandler(viewModel));
        }

        [Fact]
        public void InitializeViewModelTakesStepSizeAndRangeFromDeviceAndValidates()
        {
            plugin.InitializeViewModel(new StandInDevice(1000, 8000, 50), viewModel);

            Assert.Equal(50, viewModel.StepSize);
            Assert.Equal(1000, viewModel.LumenLevel.Min);
            Assert.Equal(8000, viewModel.LumenLevel.Max);
            // Invalid because the default level 10000 lies above the new maximum 8000.
            Assert.Equal(ParameterStatus.Invalid, viewModel.LumenLevel.Status);
        }

        [Fact]
        public void ReadConfigurationFillsTempModelFromMemoryBank()
        {
            // The test relies on MemoryBank giving back the device's own array, so these writes
            // are what the script reads.
            Byte[] bank = device.MemoryBank(Bank);
            bank[4] = 0x01;
            bank[5] = 0x02;
            bank[7] = 2;
            bank[8] = 80;

            Handler().ReadConfiguration();

            LumenSelectionViewModelData read = (LumenSelectionViewModelData)handler.TempModel;
            // 0x01 and 0x02 read high byte first give 0x0102 = 258, and the nonzero byte 2 at
            // offset 7 counts as enabled.
            Assert.Equal(258, read.LumenLevel.Value);
            Assert.True(read.LumenCorrectionEnabled.Value);
            Assert.Equal(80, read.LuminaireOutputRatio.Value);
            Assert.Empty(errors);
        }

        [Fact]
        public void WriteConfigurationWritesEachValueBetweenUnlockAndLock()
        {
            device.MemoryBank(Bank)[7] = 1;
            viewModel.LumenCorrectionEnabled.Value = false;
            viewModel.LumenLevel.Value = 0x1234;
            viewModel.LuminaireOutputRatio.Value = 80;

            Handler().WriteConfiguration();
            // Written after WriteConfiguration has finished; offset 8 still holding 80 shows the
            // bank was locked again.
            bus.WriteMemoryBank(new NetworkNode(1), Bank, 8, new Byte[] { 99 });

            // 0x1234 splits into 0x12 and 0x34 at offsets 4 and 5, offset 6 stays 0, and
            // correction false overwrites the preset 1 at offset 7 with 0.
            Assert.Equal(new Byte[] { 0x12, 0x34, 0, 0, 80 }, device.MemoryBank(Bank)[4..9]);
            Assert.Empty(errors);
        }

        [Fact]
        public void WriteConfigurationTurnsRefusedValuesIntoErrorMessages()
        {
            device.MemoryBank(Bank)[8] = 55;
            viewModel.LuminaireOutputRatio.Value = 0;
            viewModel.LumenLevel.Value = 5000;

            Handler().WriteConfiguration();
            // Ratio 0 is refused, so offset 8 keeps 55 and one message is raised, while the level
            // 5000 = 0x1388 is still written.
            Assert.Single(errors);
            Assert.Equal(55, device.MemoryBank(Bank)[8]);
            Assert.Equal(new Byte[] { 0x13, 0x88 }, device.MemoryBank(Bank)[4..6]);

            // The second run refuses both the ratio 0 and the level -1, adding two messages to the
            // one already collected.
            viewModel.LumenLevel.Value = -1;
            handler.WriteConfiguration();
            Assert.Equal(3, errors.Count);
        }

        [Fact]
        public void EditedLevelIsCheckedAgainstRangeAndStepGrid()
        {
            plugin.InitializeViewModel(new StandInDevice(100, 10200, 300), viewModel);

            // The grid counts from the minimum: 100, 400, 700, so 500 snaps to the nearer 400.
            viewModel.LumenLevel.Value = 500;
            Assert.Equal(400, viewModel.LumenLevel.Value);
            Assert.Equal(ParameterStatus.Valid, viewModel.LumenLevel.Status);

            // 10160 lies between grid point 10000 and the maximum 10200, and snaps to the maximum
            // as the nearer one.
            viewModel.LumenLevel.Value = 10160;
            Assert.Equal(10200, viewModel.LumenLevel.Value);
            Assert.True(viewModel.IsValid);

            // On the clone the assignment is expected to keep 500 off the grid, so running the
            // validation delegate by hand yields the step-size message naming 300.
            LumenSelectionViewModelData offGrid = (LumenSelectionViewModelData)viewModel.Clone();
            offGrid.LumenLevel.Value = 500;
            offGrid.ValidateModelDelegate(offGrid);
            Assert.Equal(string.Format(Strings.FeatureLumenSelection_Error_WrongValue, 300), offGrid.LumenLevel.StatusMessage);

            // A value above the maximum is not pulled back but marked invalid, which makes the
            // whole model invalid.
            viewModel.LumenLevel.Value = 10201;
            Assert.Equal(ParameterStatus.Invalid, viewModel.LumenLevel.Status);
            Assert.False(viewModel.IsValid);
        }

        [Fact]
        public void ScreenValuesScaleByRatioAndSnapToScreenStep()
        {
            plugin.InitializeViewModel(device, viewModel);
            viewModel.LumenLevel.Value = 5000;
            viewModel.LuminaireOutputRatio.Value = 30;

            // Screen values are device values times the ratio 30 %: step 25 becomes 7.5, shown as
            // 8; the maximum 10000 becomes 3000; the level 5000 becomes 1500, and 1500 / 8 = 187.5
            // rounds to 188 steps, giving 1504.
            Assert.Equal(8, viewModel.GuiStepSize);
            Assert.Equal(0, viewModel.GuiMinimumLumenLevel);
            Assert.Equal(3000, viewModel.GuiMaximumLumenLevel);
            Assert.Equal(1504, viewModel.GuiLumenLevel);
        }

        [Fact]
        public void GetFeatureDataGivesItemsOnlyForValidModelWhenSavingIsAllowed()
        {
            viewModel.LumenLevel.Value = 5000;
            viewModel.LuminaireOutputRatio.Value = 80;
            IFileDataHandler file = (IFileDataHandler)Handler();

            // The file holds the level scaled by the ratio, so 5000 at 80 % is saved as 4000.
            // Passing false yields no items at all.
            FeatureData saved = file.GetFeatureData(true);
            Assert.Equal(3, saved.ItemData.Count);
            Assert.Equal(4000, saved.ItemData[FeatureSet.LumenSelection.LumenLevel].FeatureData.Rows[0][0]);
            Assert.Equal(80, saved.ItemData[FeatureSet.LumenSelection.LuminaireOutputRatio].FeatureData.Rows[0][0]);
            Assert.Equal(true, saved.ItemData[FeatureSet.LumenSelection.LumenCorrectionEnabled].FeatureData.Rows[0][0]);
            Assert.Empty(file.GetFeatureData(false).ItemData);
            Assert.Empty(errors);

            // Above the maximum 10000 the model is invalid, so nothing is saved and one message is
            // raised.
            viewModel.LumenLevel.Value = 20000;
            Assert.Empty(file.GetFeatureData(true).ItemData);
            Assert.Single(errors);
        }

        [Fact]
        public void SetFeatureDataTurnsItemsBackIntoValidatedModel()
        {
            IFileDataHandler file = (IFileDataHandler)Handler();

            // Loading reverses the scaling: 4000 at 80 % becomes 4000 * 100 / 80 = 5000.
            LumenSelectionViewModelData loaded = (LumenSelectionViewModelData)file.SetFeatureData(File(false, 4000, 80), true, true);
            Assert.False(loaded.LumenCorrectionEnabled.Value);
            Assert.Equal(5000, loaded.LumenLevel.Value);
            Assert.Equal(80, loaded.LuminaireOutputRatio.Value);
            Assert.True(loaded.IsValid);
            Assert.Empty(errors);

            // A file missing one item is rejected as a whole, giving null and one message.
            FeatureData missing = File(false, 4000, 80);
            missing.ItemData.Remove(FeatureSet.LumenSelection.LuminaireOutputRatio);
            Assert.Null(file.SetFeatureData(missing, true, true));
            Assert.Single(errors);
        }

        [Fact]
        public void ViewModelFromDeviceEqualsCloneUntilValueDiffers()
        {
            LumenSelectionViewModelData clone = (LumenSelectionViewModelData)viewModel.Clone();
            Assert.True(viewModel.EqualsViewModelFromDevice(clone, true, true));

            clone.LuminaireOutputRatio.Value = 50;
            Assert.False(viewModel.EqualsViewModelFromDevice(clone, true, true));

            // Copy pulls the clone's values into the view model, so the changed ratio 50 is
            // carried over.
            viewModel.Copy(clone);
            Assert.Equal(50, viewModel.LuminaireOutputRatio.Value);
        }
    }
}
