namespace FeatureLumenSelection
{
    /// <summary>
    /// Texts that the lumen selection feature shows to the user.
    /// </summary>
    public static class Strings
    {
        public static string ViewModel_PlatformMismatch
        {
            get { return "The view model does not belong to the lumen selection feature."; }
        }

        public static string Attribute_LumenLevel
        {
            get { return "Lumen level"; }
        }

        public static string Attribute_LuminaireOutputRatio
        {
            get { return "Luminaire output ratio"; }
        }

        public static string Attribute_LumenCorrectionEnabled
        {
            get { return "Lumen correction enabled"; }
        }

        /// <summary>
        /// {0} is the lumen step size.
        /// </summary>
        public static string FeatureLumenSelection_Error_WrongValue
        {
            get { return "The lumen level must lie on a step of {0} lumens from the minimum."; }
        }
    }
}
