//
// Diagnostic app configuration
//
namespace Com.Cymerio.Diagnostics
{
	public class Config
	{
		public Config ()
		{
		}
        //Build target, can be release/debug
        public static string build_target = "release";

        /// <summary>
        /// Choose whether to use live car or mock car
        /// True - Simulator build, loads canned ECU responses
        /// False - Live car
        /// </summary>
        public static bool IsOBDMock = false;

		// WiFi Adapter
		public static bool IsWiFiInterface = false;

        /// <summary>
        /// Choose whether to enable freezeframe json format data output. 
        /// True - Enable
        /// False - Disable
        /// </summary>
        public static bool IsFreezeFrameEnabled = true;

		/// <summary>
		/// Choose whether to enable emisisions json format data output. 
		/// True - Enable
		/// False - Disable
		/// </summary>
		public static bool IsEmissionEnabled = true;

	    /// <summary>
	    /// Choose whether to enable freezeframe history json format data output. 
	    /// True - Enable
	    /// False - Disable
	    /// </summary>
	    public static bool IsFreezeFrameHistoryEnabled = false;

		/// <summary>
		/// Controls whether bar code scanner buttons appear
		/// True - Enable bar code buttons
		/// False - Disable bar code buttons
		/// </summary>
		public static bool IsBarCodeEnabled = false;

        /// <summary>
        /// Controls whether google analytics engine is activated or not
        /// </summary>
        public static bool IsGADisabled = true;

		/// <summary>
		/// Control Whether Bookmark Feature is enabled or not
		/// </summary>
		public static bool IsBookmarkEnabled = true;
	}
}
