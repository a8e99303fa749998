using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Linq;
using Utility;
using DeviceLayerInterface;

namespace FeatureLumenSelection
{
    /// <summary>
    /// Plug-in entry point for the lumen selection feature; it hands out the script, view model and
    /// data handler, all keyed on the same feature id.
    /// </summary>
    public class FeatureLumenSelection:IFeaturePlugin
    {

        /// <summary>
        /// Gets feature id
        /// </summary>
        public string FeatureId
        {
            get
            {
                return Utility.FeatureSet.LumenSelection.FeatureId;
            }
        }

        /// <summary>
        /// Gets script
        /// </summary>
        /// <param name="scriptId">Script id</param>
        /// <param name="commManager">Communication manager handles the communication between PC and System</param>
        /// <param name="specialParametersObject">Special parameters of stream control (only from NC1)</param>
        /// <returns></returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            // Only the lumen selection script id is served; any other id yields null, so callers
            // must handle a null script.
            if(scriptId==Utility.FeatureSet.LumenSelection.LumenSelectionScriptId){
                return new MemoryBankController(commManager);
            }
            return null;
        }

        /// <summary>
        /// Gets view model of Lumen Selection feature
        /// </summary>
        /// <param name="featureVersion">Feature version of the Lumen Selection feature</param>
        /// <param name="featureId">Feature id of the Lumen Selection feature</param>
        /// <param name="readableName">Readable name of the Lumen Selection feature</param>
        /// <param name="specialParametersObject">Special parameters of stream control (only in NC1)</param>
        /// <returns>View model</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            // The featureId and readableName arguments are ignored; the id and short name always
            // come from the feature set.
            return new LumenSelectionViewModel(Utility.FeatureSet.LumenSelection.FeatureId, Utility.FeatureSet.LumenSelection.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the view model from device properties
        /// </summary>
        /// <param name="properties">Device properties</param>
        /// <param name="viewModel">View model of the feature</param>
        /// <param name="readNode">Read node of the feature</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel 
            , NetworkNode readNode = null)
        {
            // The read node is not used; the view model is filled from device properties alone.
            ViewModelBinder.UpdateLumenSelectionFromDeviceProperties(properties, viewModel);
        }

        /// <summary>
        /// Gets data handler
        /// </summary>
        /// <param name="viewModel">View model of the feature</param>
        /// <param name="featureSet">Feature set of the feature</param>
        /// <param name="privilegesData">Privileges data - here as only available to devices with Framework supporting privileges</param>
        /// <returns>Data handler</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The feature set and privileges arguments are ignored; the handler needs only the
            // view model.
            return new LumenSelectionDataHandler(viewModel);
        }
    }
}
