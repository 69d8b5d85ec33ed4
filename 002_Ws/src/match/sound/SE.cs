/*
 * Maps short constant names to registered sound labels, and each name drops the label prefix, so
 * ball_kick_s maps to se_m_ball_kick_s. Match sounds use the se_m_ prefix and staged effects use
 * se_sm_, while crowd sounds use se_cheer_ or se_chant_. One loop uses se_s_, and the last entry
 * is a BGM label. Most ball and goal sounds come in pairs that differ only by an _s or _l suffix.
 */
using UnityEngine;

namespace match.sound
{
    // サウンドとして登録している型名
    internal static class SE
    {
        /// <summary>
        /// Ball and goal-frame sounds are paired: each pair shares a stem, so a label can be chosen
        /// by switching the suffix alone.
        /// </summary>
        public const string ball_kick_s = "se_m_ball_kick_s";
        public const string ball_kick_l = "se_m_ball_kick_l";
        public const string ball_shoot_s = "se_m_ball_shoot_s";
        public const string ball_shoot_l = "se_m_ball_shoot_l";
        public const string goal_net_s = "se_m_goal_net_s";
        public const string goal_net_l = "se_m_goal_net_l";
        public const string goal_post_s = "se_m_goal_post_s";
        public const string goal_post_l = "se_m_goal_post_l";
        public const string goal_bar_s = "se_m_goal_bar_s";
        public const string goal_bar_l = "se_m_goal_bar_l";
        public const string ball_dribble_l = "se_m_ball_dribble_l";
        /// <summary>
        /// In this pair the _l label is declared before the _s label, the reverse of the other
        /// pairs; declaration order has no effect on the values.
        /// </summary>
        public const string ball_dribble_s = "se_m_ball_dribble_s";
        public const string ball_head_s = "se_m_ball_head_s";
        public const string ball_head_l = "se_m_ball_head_l";
        public const string ball_catch_s = "se_m_ball_catch_s";
        public const string ball_catch_l = "se_m_ball_catch_l";
        public const string ball_punch_s = "se_m_ball_punch_s";
        public const string ball_punch_l = "se_m_ball_punch_l";
        public const string ball_block_s = "se_m_ball_block_s";
        public const string ball_block_l = "se_m_ball_block_l";
        public const string ball_trap_s = "se_m_ball_trap_s";
        public const string ball_trap_l = "se_m_ball_trap_l";
        public const string ball_bound_s = "se_m_ball_bound_s";
        public const string ball_bound_l = "se_m_ball_bound_l";
        /// <summary>
        /// Player movement sounds are numbered rather than paired by suffix.
        /// </summary>
        public const string move_sliding_01 = "se_m_move_sliding_01";
        public const string move_bodyfall_01 = "se_m_move_bodyfall_01";
        public const string move_jostle_01 = "se_m_move_jostle_01";
        public const string move_jostle_02 = "se_m_move_jostle_02";
        /// <summary>
        /// Chant labels use the se_chant_ prefix without the se_m_ part, and the cheer labels that
        /// follow do the same with se_cheer_.
        /// </summary>
        public const string chant_01 = "se_chant_01";
        public const string chant_02 = "se_chant_02";
        public const string chant_03 = "se_chant_03";
        public const string cheer_excite_01 = "se_cheer_excite_01";
        public const string cheer_base_01 = "se_cheer_base_01";
        public const string cheer_goal_01 = "se_cheer_goal_01";
        public const string cheer_victory_01 = "se_cheer_victory_01";
        public const string cheer_boo_01 = "se_cheer_boo_01";
        public const string cheer_boo_02 = "se_cheer_boo_02";
        public const string cheer_disappoint_01 = "se_cheer_disappoint_01";
        public const string cheer_disappoint_02 = "se_cheer_disappoint_02";
        public const string cheer_clap_01 = "se_cheer_clap_01";
        /// <summary>
        /// Skill and excitement point sounds share the se_sm_ prefix with the card, match-up and
        /// transition sounds below.
        /// </summary>
        public const string skill_sp_01 = "se_sm_skill_sp_01";
        public const string skill_sp_02 = "se_sm_skill_sp_02";
        public const string skill_sp_03 = "se_sm_skill_sp_03";
        public const string skill_sp_sup_01 = "se_sm_skill_sp_sup_01";
        public const string skill_general_01 = "se_sm_skill_general_01";
        public const string ex_point_01 = "se_sm_ex_point_01";
        public const string ex_norm_01 = "se_sm_ex_norm_01";
        /// <summary>
        /// Each whistle label carries a number and a short tag after it.
        /// </summary>
        public const string whistle_01_short = "se_m_whistle_01_short";
        public const string whistle_02_foul = "se_m_whistle_02_foul";
        public const string whistle_03_long = "se_m_whistle_03_long";
        public const string whistle_04_half = "se_m_whistle_04_half";
        public const string whistle_05_end = "se_m_whistle_05_end";
        public const string card_display_01 = "se_sm_card_display_01";
        public const string matchup_01 = "se_sm_matchup_01";
        public const string matchup_02 = "se_sm_matchup_02";
        /// <summary>
        /// Transition sounds are numbered 01 to 04, each followed by a tag.
        /// </summary>
        public const string change_01_setplay = "se_sm_change_01_setplay";
        public const string change_02_replay = "se_sm_change_02_replay";
        public const string change_03_demo = "se_sm_change_03_demo";
        public const string change_04_play = "se_sm_change_04_play";
        /// <summary>
        /// A second cheer group, declared apart from the first; cheer_goal_02 completes the pair
        /// started by cheer_goal_01 above.
        /// </summary>
        public const string cheer_goal_02 = "se_cheer_goal_02";
        public const string cheer_joy_01 = "se_cheer_joy_01";
        public const string cheer_disappoint_03 = "se_cheer_disappoint_03";
        public const string cheer_excite_02 = "se_cheer_excite_02";
        public const string cheer_excite_03 = "se_cheer_excite_03";
        /// <summary>
        /// A looping cheer with the se_s_ prefix, unlike every other cheer label here.
        /// </summary>
        public const string cheer_01_lp = "se_s_cheer_01_lp";
        /// <summary>
        /// A BGM label kept among the sound effects; it is the only label here without an se_
        /// prefix.
        /// </summary>
        public const string bgm_replay_01 = "bgm_replay_01";
    }
}
