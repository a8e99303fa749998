// Stand-in for the host program's FeatureGenerics.DataHandler: the base of a feature's data
// handler and the feature data of a configuration file.
using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Moves a feature's values between its model and a device; reads fill TempModel, a clone of
    /// the model taken when the handler is made.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        private FeatureScript script;

        protected FeatureDataHandlerBase(FeatureViewModel viewModel, Feature feature)
        {
            Model = viewModel;
            TempModel = (FeatureViewModel)viewModel.Clone();
            FeatureId = feature.FeatureId;
        }

        /// <summary>
        /// Raised with the message and the item name; the host listens to it.
        /// </summary>
        public event Action<string, string> ErrorMessage;

        public string FeatureId { get; private set; }
        public FeatureViewModel Model { get; private set; }
        public FeatureViewModel TempModel { get; private set; }
        public NetworkNode ReadNode { get; set; }
        public NetworkNode WriteNode { get; set; }

        /// <summary>
        /// Gets or sets the script; the data it receives goes to HandleFeatureDataReceived.
        /// </summary>
        public FeatureScript Script
        {
            get { return script; }
            set
            {
                if (script != null)
                {
                    script.FeatureDataReceived -= HandleFeatureDataReceived;
                }
                script = value;
                if (script != null)
                {
                    script.FeatureDataReceived += HandleFeatureDataReceived;
                }
            }
        }

        public abstract void ReadConfiguration();
        public abstract void WriteConfiguration();
        public abstract void HandleFeatureDataReceived(string featureName);

        /// <summary>
        /// Runs a read or write; an exception becomes an error message.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action function, string itemName)
        {
            try
            {
                function();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage(exception.Message, itemName);
            }
        }

        protected void InvokeErrorMessage(string message, string itemName)
        {
            if (ErrorMessage != null)
            {
                ErrorMessage(message, itemName);
            }
        }
    }

    /// <summary>
    /// Saves a feature's values to and loads them from a configuration file.
    /// </summary>
    public interface IFileDataHandler
    {
        FeatureData GetFeatureData(bool allowSaving);
        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    /// <summary>
    /// A feature's items in a configuration file.
    /// </summary>
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
            ItemData = new Dictionary<string, FeatureItemData>();
        }

        public string FeatureId { get; private set; }
        public int? FeatureIdExtension { get; private set; }
        public int FeatureVersion { get; private set; }
        public Dictionary<string, FeatureItemData> ItemData { get; private set; }
    }

    /// <summary>
    /// One item of a feature: its name and its table.
    /// </summary>
    public class FeatureItemData
    {
        public string ItemName { get; set; }
        public DataTable FeatureData { get; set; }
    }
}
