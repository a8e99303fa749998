using DeviceLayerInterface;
using FeatureGenerics.ViewModel;

namespace FeatureLumenSelection
{
    /// <summary>
    /// Fills the lumen selection view model from the properties of a device.
    /// </summary>
    internal static class ViewModelBinder
    {
        /// <summary>
        /// Sets the lumen step size and the lumen level range from the device properties, then
        /// validates the model.
        /// </summary>
        /// <param name="properties">Device properties</param>
        /// <param name="viewModel">View model of feature lumen selection</param>
        internal static void UpdateLumenSelectionFromDeviceProperties(IDeviceProperties properties, FeatureViewModel viewModel)
        {
            LumenSelectionViewModelData model = (LumenSelectionViewModelData)viewModel;
            model.StepSize = properties.LumenStepSize;
            model.LumenLevel.Min = properties.MinimumLumenLevel;
            model.LumenLevel.Max = properties.MaximumLumenLevel;
            model.Validate();
        }
    }
}
