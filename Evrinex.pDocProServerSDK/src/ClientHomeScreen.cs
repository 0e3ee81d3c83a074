using System;

namespace Evrinex.pDocProServerSDK
{
    /// <summary>
    /// What the client shows while no document is being signed.
    /// </summary>
    public enum HomeScreenType
    {
        InformationScreen,
        Images,
        Video
    }

    /// <summary>
    /// Scroll bar of the client's home screen. The value is sent as a number.
    /// </summary>
    public enum ScrollBarType
    {
        Hide = 1,
        Show = 2
    }

    /// <summary>
    /// Home screen settings sent by SetupHomeScreen.
    /// </summary>
    public class ClientHomeScreen
    {
        public HomeScreenType screenType { get; set; }

        public ScrollBarType ScrollBarType { get; set; }

        public int ScrollBarWidth { get; set; }

        /// <summary>
        /// Password that closes the home screen on the client.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// How long each image is shown.
        /// </summary>
        public int ImageDuration { get; set; }

        /// <summary>
        /// Paths of the image files.
        /// </summary>
        public string[] ImageList { get; set; }

        /// <summary>
        /// Path of the video file.
        /// </summary>
        public string VideoFile { get; set; }

        public bool DisplayVideoPlayerBar { get; set; }
    }
}
