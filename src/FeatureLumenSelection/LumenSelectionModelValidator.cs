using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using Utility;

namespace FeatureLumenSelection
{
    /// <summary>
    /// Enforces that the lumen level lies on a StepSize grid anchored at the parameter minimum, or
    /// equals the maximum.
    /// </summary>
    public static class LumenSelectionModelValidator
    {
        /// <summary>
        /// Validates step size and LumenLevel
        /// </summary>
        /// <param name="viewModel">View model of feature lumen selection</param>
        internal static void ValidateModel(FeatureViewModel viewModel)
        {
            var model = viewModel as LumenSelectionViewModelData;

            if (model == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, ApplicationStrings.FeatureLumenSelection_Name));
            }

            // Checks the step only for an otherwise valid model, so an existing error message is
            // never overwritten.
            if (!model.IsValid)
            {
                return;
            }

            // A step size of 0 or 1 puts every value on the grid; returning early also avoids
            // modulo by zero.
            if (model.StepSize <= 1)
            {
                return;
            }

            // With Min 100 and StepSize 50, level 225 gives 125 % 50 = 25, so it is marked
            // invalid. Max is accepted off the grid, as NormalizeLumenLevel keeps it.
            if (model.LumenLevel.Value != model.LumenLevel.Max && (model.LumenLevel.Value - model.LumenLevel.Min) % model.StepSize != 0)
            {
                model.LumenLevel.Status = ParameterStatus.Invalid;
                model.LumenLevel.StatusMessage = string.Format(Strings.FeatureLumenSelection_Error_WrongValue, model.StepSize);
            }
        }

        /// <summary>
        /// Sets the lumen level according to the lumen step size
        /// </summary>
        /// <param name="viewModel">View model of feature lumen selection</param>
        internal static void NormalizeLumenLevel(FeatureViewModel viewModel)
        {
            var model = viewModel as LumenSelectionViewModelData;

            if (model == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, ApplicationStrings.FeatureLumenSelection_Name));
            }

            if (!model.IsValid)
            {
                return;
            }

            if (model.StepSize <= 1)
            {
                return;
            }

            // Max is always accepted, even when it does not lie on the step grid.
            if (model.LumenLevel.Value != model.LumenLevel.Max)
            {
                if ((model.LumenLevel.Value - model.LumenLevel.Min) % model.StepSize != 0)
                {
                    // Adjust the lumen level according to the configured lumen step size 
                    // Use the new model to update the view model
                    var newModel = model.Clone() as LumenSelectionViewModelData;
                    // Rounds to the nearest step from Min: Min 100, step 50, level 230 gives
                    // round(2.6) = 3, so 250. Math.Round uses banker's rounding, so a level
                    // exactly halfway goes to the even step: 225 gives round(2.5) = 2, so 200.
                    // A step above Max gives Max, the nearest accepted level.
                    newModel.LumenLevel.Value = Math.Min((int)Math.Round((((double)model.LumenLevel.Value - model.LumenLevel.Min) / model.StepSize)) * model.StepSize + model.LumenLevel.Min, model.LumenLevel.Max);
                    newModel.LumenLevel.Validate();
                    // The clone is validated first and then copied back, so the model changes in a
                    // single update.
                    model.Copy(newModel);
                }
            }
        }

    }
}
