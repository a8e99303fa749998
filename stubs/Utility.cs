// Stand-in for the host program's Utility library: the feature set and the application texts.

namespace Utility
{
    /// <summary>
    /// A feature of the host program, known by its id.
    /// </summary>
    public class Feature
    {
        public Feature(string featureId, string shortName)
        {
            FeatureId = featureId;
            ShortName = shortName;
        }

        public string FeatureId { get; private set; }
        public string ShortName { get; private set; }
    }

    /// <summary>
    /// The lumen selection feature with its script id and the names of its items.
    /// </summary>
    public class LumenSelectionFeature : Feature
    {
        public LumenSelectionFeature() : base("LumenSelection", "LS")
        {
        }

        public string LumenSelectionScriptId { get { return "LumenSelectionScript"; } }
        public string LumenCorrectionEnabled { get { return "LumenCorrectionEnabled"; } }
        public string LumenLevel { get { return "LumenLevel"; } }
        public string LuminaireOutputRatio { get { return "LuminaireOutputRatio"; } }
    }

    /// <summary>
    /// The features that the host program knows.
    /// </summary>
    public static class FeatureSet
    {
        private static readonly LumenSelectionFeature lumenSelection = new LumenSelectionFeature();

        public static LumenSelectionFeature LumenSelection { get { return lumenSelection; } }
    }

    /// <summary>
    /// Texts of the host program.
    /// </summary>
    public static class ApplicationStrings
    {
        public static string DataHandler_Error_NotAllowedSaving { get { return "The values are not valid and cannot be saved."; } }
        public static string FeatureLumenSelection_Name { get { return "Lumen selection"; } }
    }
}
