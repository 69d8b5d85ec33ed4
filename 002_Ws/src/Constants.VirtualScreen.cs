public static partial class Constants
{
    public static class VirtualScreen
    {
        /// <summary>
        /// 縦画面時の仮想サイズ
        /// </summary>
        public const int    Width       = 720;
        public const int    Height      = 1280;
        /// <summary>
        /// The float casts avoid integer division, which would give 1. As floats, 1280 / 720 ≈
        /// 1.778.
        /// </summary>
        public const float  AspectRatio = (float)Height / (float)Width;

        public const int    MaxImageWidth  = 1280;
        public const int    MaxImageHeight = 1280;
    }
}
