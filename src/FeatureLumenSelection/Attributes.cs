namespace FeatureLumenSelection
{
    /// <summary>
    /// Keys of the parameters of the lumen selection view model.
    /// </summary>
    public static class Attributes
    {
        public static string LumenLevel
        {
            get { return "LumenLevel"; }
        }

        public static string LuminaireOutputRatio
        {
            get { return "LuminaireOutputRatio"; }
        }

        public static string LumenCorrectionEnabled
        {
            get { return "LumenCorrectionEnabled"; }
        }
    }
}
