public static partial class Constants
{
    /// <summary>
    /// Holds the official web address used by the application as a string constant.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// WeccOfficial
        /// </summary>
        public const string OfficialURL = "https://www.gamepublisher.example/mobile/app/";
    }
}
