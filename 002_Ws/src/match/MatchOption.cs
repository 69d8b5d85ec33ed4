/*
 * Exposes match options as static read-only properties, each reading a key from
 * MatchCommon.Common.Config at the moment it is read, with no caching, so a changed config takes
 * effect on the next read. Each property has two fallbacks: one used when no config exists and the
 * default passed to GetBool or GetInt when the key is absent. Sound, stamp-role and double-speed
 * options fall back to off, the demo and back-key options to on, and the two LOD levels to 0. The
 * first six key constants are public; the rest are private and used only in this class.
 */
namespace match
{
    static class MatchOption
    {
        /// <summary>
        /// Keys are slash-separated paths, the same form MatchPlaybackConfig builds when it joins
        /// path segments.
        /// </summary>
        public const string OptEnableStamp = "match/option/EnableStamp";
        public const string OptEnableSE = "match/option/EnableSE";
        public const string OptEnableStadiumSound = "match/option/EnableStadiumSound";
        public const string OptEnableBGM = "match/option/EnableBGM";
        public const string OptEnableVoice = "match/option/EnableVoice";
        public const string OptEnableDoubleSpeedPlayback = "match/option/EnableDoubleSpeedPlayback";
        const string OptUniformLOD = "match/graphics/UniformQuality";
        const string OptPitchLOD = "match/graphics/PitchQuality";
        const string OptOurMemberChangeDemoEnable = "match/demo/OurMemberChange";
        const string OptTheirMemberChangeDemoEnable = "match/demo/TheirMemberChange";
        const string OptInjuryLightDemoEnable = "match/demo/InjuryLight";
        const string OptInjuryHeavyDemoEnable = "match/demo/InjuryHeavy";
        const string OptRedCardDemoEnable = "match/demo/RedCard";
        const string OptYellowCardDemoEnable = "match/demo/YellowCard";
        const string OptYellowCard2DemoEnable = "match/demo/YellowCard2";
        const string OptShowStampSenderRole = "match/panel/StampPanel/ShowRole";
        const string OptAllowBackKey = "match/playback/AllowBackKey";

        public static bool StampPanel
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                // A missing config gives false while a config lacking this key gives true, so the
                // panel counts as enabled whenever a config exists and does not set the key to
                // false.
                return config.GetBool(true, "match/panel/StampSender/enable");
            }
        }

        /// <summary>
        /// Decides whether stamps from the given side are enabled; with no config, both sides get
        /// false.
        /// </summary>
        public static bool Stamp(defines.Side side)
        {
            var config = MatchCommon.Common.Config;
            if (config == null)
                return false;

            // Same literal key as StampPanel, so turning the panel off disables stamps for both
            // sides.
            if (!config.GetBool(true, "match/panel/StampSender/enable"))
                return false;

            // The side TeamTargetEx maps to TeamTarget.Their also needs OptEnableStamp set true,
            // whose default is false, while any other side passes; with the panel enabled and the
            // option absent, our side gets true and theirs false.
            if (side == TeamTargetEx.GetSide(defines.TeamTarget.Their) &&
                !config.GetBool(false, MatchOption.OptEnableStamp))
            {
                return false;
            }

            return true;
        }

        public static bool SE
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                // A missing key means off: SE, StadiumSound, BGM and Voice stay disabled unless
                // the config stores true.
                return config.GetBool(false, OptEnableSE);
            }
        }

        public static bool StadiumSound
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                return config.GetBool(false, OptEnableStadiumSound);
            }
        }

        public static bool BGM
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                return config.GetBool(false, OptEnableBGM);
            }
        }

        public static bool Voice
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                return config.GetBool(false, OptEnableVoice);
            }
        }
        public static bool DoubleSpeedPlayback
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                // Two switches must both hold: the speed-control panel key, on by default, and the
                // double-speed option, off by default; for example, the option set True with
                // SpeedCtrl/enable False yields false.
                if (!MatchCommon.Common.Config.GetBool(true, "match/panel/SpeedCtrl/enable"))
                    return false;
                return MatchCommon.Common.Config.GetBool(false, OptEnableDoubleSpeedPlayback);
            }
        }
        public static int UniformLOD
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return 0;
                // Both LOD settings read 0 when either the config or the key is missing.
                return config.GetInt(0, OptUniformLOD);
            }
        }
        public static int PitchLOD
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return 0;
                return config.GetInt(0, OptPitchLOD);
            }
        }
        public static bool OurMemberChangeDemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                // Demo toggles default to enabled both without a config and without the key, so a
                // demo is skipped only when its key is explicitly false.
                return config.GetBool(true, OptOurMemberChangeDemoEnable);
            }
        }
        public static bool TheirMemberChangeDemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                return config.GetBool(true, OptTheirMemberChangeDemoEnable);
            }
        }
        public static bool InjuryLightDemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                return config.GetBool(true, OptInjuryLightDemoEnable);
            }
        }
        public static bool InjuryHeavyDemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                return config.GetBool(true, OptInjuryHeavyDemoEnable);
            }
        }
        public static bool RedCardDemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                return config.GetBool(true, OptRedCardDemoEnable);
            }
        }
        public static bool YellowCardDemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                return config.GetBool(true, OptYellowCardDemoEnable);
            }
        }
        public static bool YellowCard2DemoEnable
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                return config.GetBool(true, OptYellowCard2DemoEnable);
            }
        }
        public static bool ShowStampSenderRole
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return false;
                // Off unless the config explicitly stores true.
                return config.GetBool(false, OptShowStampSenderRole);
            }
        }

        public static bool AllowBackKey
        {
            get
            {
                var config = MatchCommon.Common.Config;
                if (config == null)
                    return true;
                // Unlike most options, the back key is allowed when either the config or the key
                // is missing.
                return config.GetBool(true, OptAllowBackKey);
            }
        }
    }
}
