// Example host: plays the part of the program that loads the plug-in, which is not to be had
// here, and no more. It runs the plug-in's jobs on the stand-in device bus, one command a line.
using System;
using System.Data;
using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureLumenSelection;
using NetworkLayout;

namespace LumenSelectionHost
{
    /// <summary>
    /// Reads commands from standard input and prints the view model after each one.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Each line is one command: "device address min max step", "read address", "write
        /// address", "level n", "ratio n", "correction true|false", "save file" or "load file". A
        /// missing word or a bad number throws, and the catch at the end of the loop reports it.
        /// </summary>
        private static void Main()
        {
            FeatureLumenSelection.FeatureLumenSelection plugin = new FeatureLumenSelection.FeatureLumenSelection();
            StandInDeviceBus bus = new StandInDeviceBus();
            // The cast assumes the plug-in hands out a LumenSelectionViewModelData for feature
            // version 1; Print needs that type.
            LumenSelectionViewModelData viewModel = (LumenSelectionViewModelData)plugin.GetViewModel(1);
            FeatureScript script = plugin.GetScript(Utility.FeatureSet.LumenSelection.LumenSelectionScriptId, bus);
            FeatureDataHandlerBase handler = GetDataHandler(plugin, viewModel, script);
            Print(viewModel);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    switch (words[0])
                    {
                        case "device":
                            // The words after the address are minimum, maximum and step, in the
                            // order the StandInDevice constructor takes them; "device 5 100 1000
                            // 50" adds a device at address 5 with levels 100 to 1000 in steps of
                            // 50.
                            StandInDevice device = new StandInDevice(int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
                            // AddDevice assigns by address, so a second device at the same address
                            // replaces the first.
                            bus.AddDevice(int.Parse(words[1]), device);
                            plugin.InitializeViewModel(device, viewModel);
                            // The handler's TempModel is a clone of the view model as it is now.
                            handler.Script = null;
                            // Setting Script to null above unsubscribes the old handler from the
                            // script's FeatureDataReceived; without it, both handlers would handle
                            // every read.
                            handler = GetDataHandler(plugin, viewModel, script);
                            break;
                        case "read":
                        case "write":
                            int address = int.Parse(words[1]);
                            // Without this check the bus throws InvalidOperationException for an
                            // unknown address.
                            if (!bus.HasDevice(address))
                            {
                                Console.WriteLine("No device at address " + address + ".");
                                // This continue leaves the switch and goes on with the next input
                                // line, so nothing is printed.
                                continue;
                            }
                            if (words[0] == "read")
                            {
                                handler.ReadNode = new NetworkNode(address);
                                handler.ReadConfiguration();
                                // A read fills only the handler's TempModel; copying it over shows
                                // the device's values, ranges and statuses in the view model.
                                viewModel.Copy(handler.TempModel);
                            }
                            else
                            {
                                handler.WriteNode = new NetworkNode(address);
                                handler.WriteConfiguration();
                            }
                            break;
                        case "level":
                            // Parameter.Value raises ValueChanged only when the new value differs,
                            // so repeating the current level changes nothing.
                            viewModel.LumenLevel.Value = int.Parse(words[1]);
                            break;
                        case "ratio":
                            viewModel.LuminaireOutputRatio.Value = int.Parse(words[1]);
                            break;
                        case "correction":
                            viewModel.LumenCorrectionEnabled.Value = bool.Parse(words[1]);
                            break;
                        case "save":
                            DataSet saved = new DataSet(viewModel.FeatureId);
                            // The cast throws InvalidCastException if the handler does not
                            // implement IFileDataHandler; the catch below reports it.
                            foreach (FeatureItemData item in ((IFileDataHandler)handler).GetFeatureData(true).ItemData.Values)
                            {
                                // A DataTable that already belongs to another DataSet makes
                                // Tables.Add throw.
                                saved.Tables.Add(item.FeatureData);
                            }
                            // The schema is written with the data so that ReadXml in load gets the
                            // column types back.
                            saved.WriteXml(words[1], XmlWriteMode.WriteSchema);
                            break;
                        case "load":
                            DataSet loaded = new DataSet();
                            loaded.ReadXml(words[1]);
                            FeatureData data = new FeatureData(viewModel.FeatureId, viewModel.FeatureIdExtension, viewModel.FeatureVersion);
                            foreach (DataTable table in loaded.Tables)
                            {
                                // Each table's name becomes the item name, matching how save
                                // stored one table per item.
                                data.ItemData.Add(table.TableName, new FeatureItemData() { ItemName = table.TableName, FeatureData = table });
                            }
                            // A null result means nothing is taken over, and the view model keeps
                            // its values.
                            FeatureViewModel model = ((IFileDataHandler)handler).SetFeatureData(data, true, true);
                            if (model != null)
                            {
                                viewModel.Copy(model);
                            }
                            break;
                        default:
                            Console.WriteLine("Unknown command: " + line);
                            // An unknown command skips the Print below, as a failed one does.
                            continue;
                    }
                }
                catch (Exception exception)
                {
                    // A command that fails part-way keeps what it already changed; a device added
                    // to the bus stays even if InitializeViewModel then threw.
                    Console.WriteLine("Cannot do '" + line + "': " + exception.Message);
                    continue;
                }
                Print(viewModel);
            }
        }

        /// <summary>
        /// Gets the data handler with its script set and its error messages printed.
        /// </summary>
        private static FeatureDataHandlerBase GetDataHandler(FeatureLumenSelection.FeatureLumenSelection plugin, FeatureViewModel viewModel, FeatureScript script)
        {
            FeatureDataHandlerBase handler = plugin.GetDataHandler(viewModel);
            handler.Script = script;
            // The item name passed with the event is not printed.
            handler.ErrorMessage += (message, itemName) => Console.WriteLine("Error: " + message);
            return handler;
        }

        private static void Print(LumenSelectionViewModelData viewModel)
        {
            // StatusMessage is shown in parentheses only when set; a level of 50 with a range of
            // 100..1000 prints "Invalid (The value is not within the range from 100 to 1000.)"
            // after validation.
            Console.WriteLine("correction {0}, level {1} in {2}..{3} {4}{5}, ratio {6} {7}, step {8}",
                viewModel.LumenCorrectionEnabled.Value, viewModel.LumenLevel.Value, viewModel.LumenLevel.Min, viewModel.LumenLevel.Max, viewModel.LumenLevel.Status,
                viewModel.LumenLevel.StatusMessage == null ? "" : " (" + viewModel.LumenLevel.StatusMessage + ")",
                viewModel.LuminaireOutputRatio.Value, viewModel.LuminaireOutputRatio.Status, viewModel.StepSize);
            Console.WriteLine("screen level {0} in {1}..{2}, screen step {3}",
                viewModel.GuiLumenLevel, viewModel.GuiMinimumLumenLevel, viewModel.GuiMaximumLumenLevel, viewModel.GuiStepSize);
        }
    }
}
