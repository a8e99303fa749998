/*
 * Wraps the lumen selection data model with event subscriptions. The constructor subscribes once
 * the base constructor has built the parameters and loaded the defaults. Copy removes the
 * subscriptions while base.Copy overwrites the values, adds them back, and then raises one change
 * notification.
 */
using FeatureGenerics.Model;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using System;

namespace FeatureLumenSelection
{
    public sealed class LumenSelectionViewModel : LumenSelectionViewModelData
    {
        #region Constructors
        public LumenSelectionViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }
        #endregion

        #region Copying
        public override void Copy(FeatureViewModel model)
        {
            LumenSelectionViewModelData data = model as LumenSelectionViewModelData;
            if (data == null)
                throw new ArgumentException(Strings.ViewModel_PlatformMismatch);
            // The type check comes before unsubscribing, so a mismatched model throws with the
            // subscriptions still in place.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
        #endregion
    }
}
