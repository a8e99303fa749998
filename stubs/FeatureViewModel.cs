// Stand-in for the host program's FeatureGenerics.ViewModel: the base of a feature's view model.
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Model;
using FeatureGenerics.Validator;

namespace FeatureGenerics.ViewModel
{
    public enum ParameterStatus
    {
        Valid,
        Invalid
    }

    /// <summary>
    /// The parameters of a feature by key; Validate checks each parameter's range, then corrects
    /// and validates the model through its delegates.
    /// </summary>
    public abstract class FeatureViewModel
    {
        #region Constructors
        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }
        #endregion

        #region Properties
        public string FeatureId { get; private set; }
        public string ReadableName { get; private set; }
        public int FeatureVersion { get; private set; }
        public int? FeatureIdExtension { get; private set; }
        public bool HasEnabled { get; set; }
        public Dictionary<string, Parameter> Parameters { get; protected set; }
        public ModelValidatorDelegate ValidateModelDelegate { get; set; }
        public ModelValidatorDelegate CorrectModelDelegate { get; set; }

        /// <summary>
        /// True when no parameter is invalid.
        /// </summary>
        public bool IsValid
        {
            get { return Parameters.Values.All(parameter => parameter.Status != ParameterStatus.Invalid); }
        }
        #endregion

        /// <summary>
        /// Raised when the model changed; the host listens to it.
        /// </summary>
        public event EventHandler<bool> ViewModelChanged;

        #region Validation
        public void Validate()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.Validate();
            }
            if (CorrectModelDelegate != null)
            {
                CorrectModelDelegate(this);
            }
            if (ValidateModelDelegate != null)
            {
                ValidateModelDelegate(this);
            }
        }
        #endregion

        #region Copying
        /// <summary>
        /// Takes over each parameter's value, range and status by key.
        /// </summary>
        public virtual void Copy(FeatureViewModel model)
        {
            foreach (KeyValuePair<string, Parameter> pair in model.Parameters)
            {
                Parameter parameter;
                if (Parameters.TryGetValue(pair.Key, out parameter))
                {
                    parameter.CopyFrom(pair.Value);
                }
            }
        }

        /// <summary>
        /// Compares the parameter values by key when the configuration is compared.
        /// </summary>
        protected bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (!compareConfiguration)
            {
                return true;
            }
            return Parameters.All(pair => other.Parameters.TryGetValue(pair.Key, out Parameter parameter) && pair.Value.ValueEquals(parameter));
        }

        public abstract object Clone();
        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);
        #endregion

        #region Initialization
        public abstract void InitializeParameterDictionary();
        #endregion

        #region Events
        protected void InvokeViewModelChanged(bool enabledChanged)
        {
            if (ViewModelChanged != null)
            {
                ViewModelChanged(this, enabledChanged);
            }
        }

        /// <summary>
        /// While subscribed, a parameter's value change validates the model and raises ViewModelChanged.
        /// </summary>
        protected void SubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged -= OnParameterValueChanged;
                parameter.ValueChanged += OnParameterValueChanged;
            }
        }

        protected void UnsubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged -= OnParameterValueChanged;
            }
        }

        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            Validate();
            InvokeViewModelChanged(false);
        }
        #endregion
    }
}
