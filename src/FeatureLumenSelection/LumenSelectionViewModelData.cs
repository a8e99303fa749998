/*
 * Holds the lumen selection settings as three named parameters: lumen level, luminaire output
 * ratio in percent, and lumen correction flag. It derives the values a GUI shows from them. The
 * public constructor builds the parameter dictionary, loads defaults and sets the validator
 * delegates. Clone uses a private copy constructor that builds a fresh dictionary and then passes
 * the source to base.Copy. The Gui properties scale the stored level and its bounds by the ratio
 * and snap the scaled level onto a grid of ratio-scaled steps. ParameterKeys supplies the keys
 * used both to register and to look up each parameter.
 */
using FeatureGenerics;
using FeatureGenerics.Model;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;

namespace FeatureLumenSelection
{
    public class LumenSelectionViewModelData : FeatureViewModel
    {
        #region Constructors
        /// <summary>
        /// InitializeParameterDictionary must run before LoadDefaultValues, because the defaults
        /// are written through the LumenLevel, LuminaireOutputRatio and LumenCorrectionEnabled
        /// properties, which look up their entries in Parameters by key.
        /// </summary>
        public LumenSelectionViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = true;
            InitialLoad = true;
            InitialRead = true;
            InitializeParameterDictionary();
            LoadDefaultValues();
            ValidateModelDelegate = LumenSelectionModelValidator.ValidateModel;
            CorrectModelDelegate = LumenSelectionModelValidator.NormalizeLumenLevel;
        }

        /// <summary>
        /// Only Clone calls this. It copies InitialLoad, InitialRead and StepSize directly, builds
        /// its own parameter dictionary, sets the same validator delegates and then passes the
        /// source to base.Copy. LoadDefaultValues is not called.
        /// </summary>
        private LumenSelectionViewModelData(LumenSelectionViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitialLoad = model.InitialLoad;
            InitialRead = model.InitialRead;
            StepSize = model.StepSize;
            InitializeParameterDictionary();
            ValidateModelDelegate = LumenSelectionModelValidator.ValidateModel;
            CorrectModelDelegate = LumenSelectionModelValidator.NormalizeLumenLevel;
            base.Copy(model);
        }
        #endregion

        #region Properties
        public bool InitialLoad { get; set; }
        public bool InitialRead { get; set; }
        public int StepSize { get; set; }
        /// <summary>
        /// Each accessor casts the dictionary entry to the type registered in
        /// InitializeParameterDictionary, so a key registered with a different Parameter type fails
        /// the cast when it is read.
        /// </summary>
        public Parameter<int> LumenLevel { get { return (Parameter<int>)Parameters[ParameterKeys.LumenLevelKey]; } }
        public Parameter<int> LuminaireOutputRatio { get { return (Parameter<int>)Parameters[ParameterKeys.LuminaireOutputRatioKey]; } }
        public Parameter<bool> LumenCorrectionEnabled { get { return (Parameter<bool>)Parameters[ParameterKeys.LumenCorrectionEnabledKey]; } }
        /// <summary>
        /// A zero StepSize or a zero ratio yields 1, so GuiLumenLevel never divides by zero.
        /// Otherwise the step is scaled by the ratio and rounded up. Example: StepSize 3 at ratio
        /// 80 gives ceil(2.4) = 3.
        /// </summary>
        public int GuiStepSize
        {
            get
            {
                if (StepSize == 0) return 1;
                if (LuminaireOutputRatio.Value == 0) return 1;
                return (int)Math.Ceiling(((StepSize * LuminaireOutputRatio.Value) / 100.0));
            }
        }
        /// <summary>
        /// The lower bound is scaled by the ratio and rounded to the nearest integer. With the
        /// default Min of 0 this is 0 at any ratio.
        /// </summary>
        public int GuiMinimumLumenLevel
        {
            get
            {
                return (int)Math.Round(LumenLevel.Min * LuminaireOutputRatio.Value / 100.0);
            }
        }
        /// <summary>
        /// Example: Max 10000 at ratio 80 gives 8000.
        /// </summary>
        public int GuiMaximumLumenLevel 
        { 
            get
            {
                return (int)Math.Round(LumenLevel.Max * LuminaireOutputRatio.Value / 100.0);
            }
        }
        
        public int GuiLumenLevel
        {
            get
            {
                // The current level scaled by the ratio. Example: level 5000 at ratio 80 gives 4000.
                int scaledLumenLevel = (int)Math.Round(LumenLevel.Value * LuminaireOutputRatio.Value / 100.0);
                // Snaps down to the grid that starts at GuiMinimumLumenLevel, because integer
                // division drops the remainder. Example with minimum 0, step 3 and scaled level
                // 4000: 4000 / 3 = 1333, so lower is 3999.
                int lower = (scaledLumenLevel - GuiMinimumLumenLevel) / GuiStepSize * GuiStepSize + GuiMinimumLumenLevel;
                // This is one step above lower, here 4002. It is capped at GuiMaximumLumenLevel,
                // so the result never goes past the scaled maximum.
                int upper = (scaledLumenLevel - GuiMinimumLumenLevel) / GuiStepSize * GuiStepSize + GuiStepSize + GuiMinimumLumenLevel;
                if(upper > GuiMaximumLumenLevel)
                {
                    upper = GuiMaximumLumenLevel;
                }
                // Returns the nearer grid point, and a tie goes to upper. In the example 4000 -
                // 3999 = 1 is less than 4002 - 4000 = 2, so 3999 is returned.
                return (scaledLumenLevel - lower) >= (upper - scaledLumenLevel) ? upper : lower;
            }
        
        }

        #endregion

        #region Cloning
        public override object Clone()
        {
            return new LumenSelectionViewModelData(this);
        }
        #endregion

        #region Comparing
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other type counts as unequal before the parameter comparison runs.
            if (!(other is LumenSelectionViewModelData))
                return false;
            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }
        #endregion

        #region Copying
        /// <summary>
        /// The type check runs before anything is assigned, so a mismatched model leaves this
        /// instance unchanged. The change notification is raised only after every value has been
        /// copied.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            LumenSelectionViewModelData data = model as LumenSelectionViewModelData;
            if (data == null)
                throw new ArgumentException(Strings.ViewModel_PlatformMismatch);

            InitialLoad = data.InitialLoad;
            InitialRead = data.InitialRead;
            base.Copy(model);
            InvokeViewModelChanged(false);
        }
        #endregion

        #region Initialization
        public sealed override void InitializeParameterDictionary()
        {
            // A new dictionary replaces Parameters on each call, so Parameter objects from an
            // earlier call are no longer reachable through the properties.
            Dictionary<string, Parameter> dictionary = new Dictionary<string, Parameter>();
            dictionary.Add(ParameterKeys.LumenLevelKey, new Parameter<int>(ParameterKeys.LumenLevelKey, Strings.Attribute_LumenLevel) { Unit = FeatureGenericStrings.ViewModel_Lumens });
            dictionary.Add(ParameterKeys.LuminaireOutputRatioKey, new Parameter<int>(ParameterKeys.LuminaireOutputRatioKey, Strings.Attribute_LuminaireOutputRatio) { Unit = FeatureGenericStrings.ViewModel_Percentage });
            dictionary.Add(ParameterKeys.LumenCorrectionEnabledKey, new Parameter<bool>(ParameterKeys.LumenCorrectionEnabledKey, Strings.Attribute_LumenCorrectionEnabled));
            Parameters = dictionary;
        }
        #endregion

        #region Load Defaults
        /// <summary>
        /// Defaults are correction on, level 10000 within 0 to 10000, and ratio 100 within 0 to
        /// 100. At ratio 100 the Gui level and bounds equal the stored ones.
        /// </summary>
        private void LoadDefaultValues()
        {
            LumenCorrectionEnabled.Value = true;
            LumenLevel.Min = 0;
            LumenLevel.Max = 10000;
            LumenLevel.Value = 10000;
            LuminaireOutputRatio.Min = 0;
            LuminaireOutputRatio.Max = 100;
            LuminaireOutputRatio.Value = 100;
        }
        #endregion

        /// <summary>
        /// Maps each parameter to its name in Attributes, so registration and lookup always use the
        /// same string.
        /// </summary>
        private static class ParameterKeys
        {
            internal static string LumenLevelKey
            {
                get { return Attributes.LumenLevel; }
            }

            internal static string LuminaireOutputRatioKey
            {
                get { return Attributes.LuminaireOutputRatio; }
            }

            internal static string LumenCorrectionEnabledKey
            {
                get { return Attributes.LumenCorrectionEnabled; }
            }
        }
    }
}
