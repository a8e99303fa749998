// Stand-in for the host program's FeatureGenerics framework: its texts, the plug-in interface, the
// validator delegate and the parameters of a view model.
using System;
using System.Collections.Generic;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics
{
    /// <summary>
    /// Texts of the feature framework.
    /// </summary>
    public static class FeatureGenericStrings
    {
        public static string DataHandler_Error_WhileLoadingFeatureValues { get { return "The values of feature {0} could not be loaded."; } }
        public static string Validator_IncorrectModelProvided { get { return "The model given to the validator of {0} is of another feature."; } }
        public static string ViewModel_Lumens { get { return "lm"; } }
        public static string ViewModel_Percentage { get { return "%"; } }
        public static string Script_FeatureValueNotWithinRange { get { return "The value is not within the range from {0} to {1}."; } }
    }
}

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// A feature that the host program loads.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }
        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);
        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);
        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);
        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }

    public interface IFeatures
    {
    }

    public class PrivilegesData
    {
    }
}

namespace FeatureGenerics.Validator
{
    /// <summary>
    /// Validates or corrects a view model.
    /// </summary>
    public delegate void ModelValidatorDelegate(FeatureViewModel viewModel);
}

namespace FeatureGenerics.Model
{
    /// <summary>
    /// A value of a view model with its status; a change of the value raises ValueChanged.
    /// </summary>
    public abstract class Parameter
    {
        protected Parameter(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; private set; }
        public string Name { get; private set; }
        public string Unit { get; set; }
        public ParameterStatus Status { get; set; }
        public string StatusMessage { get; set; }

        public event EventHandler ValueChanged;

        public abstract void Validate();

        internal abstract void CopyFrom(Parameter parameter);

        internal abstract bool ValueEquals(Parameter parameter);

        protected void InvokeValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A typed value with its range; a bool has no range.
    /// </summary>
    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T value;

        public Parameter(string key, string name) : base(key, name)
        {
        }

        public T Min { get; set; }
        public T Max { get; set; }

        public T Value
        {
            get { return value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    this.value = value;
                    InvokeValueChanged();
                }
            }
        }

        public override void Validate()
        {
            if (typeof(T) != typeof(bool) && (Value.CompareTo(Min) < 0 || Value.CompareTo(Max) > 0))
            {
                Status = ParameterStatus.Invalid;
                StatusMessage = string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, Min, Max);
                return;
            }
            Status = ParameterStatus.Valid;
            StatusMessage = null;
        }

        internal override void CopyFrom(Parameter parameter)
        {
            Parameter<T> source = (Parameter<T>)parameter;
            Min = source.Min;
            Max = source.Max;
            Value = source.Value;
            Status = source.Status;
            StatusMessage = source.StatusMessage;
        }

        internal override bool ValueEquals(Parameter parameter)
        {
            Parameter<T> other = parameter as Parameter<T>;
            return other != null && EqualityComparer<T>.Default.Equals(Value, other.Value);
        }
    }
}
