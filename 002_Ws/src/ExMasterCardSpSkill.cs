/*
 * Builds a special skill's display name by appending one marker text for the enhanced level and
 * two for the super-enhanced level. Other levels keep the plain name. The uint overload casts to
 * the level enum and delegates.
 */
using Ws;

internal static class ExMasterCardSpSkill
{
    public static string GetSpSkillName( this MasterCardSpSkill spSkill, CSDEF.SPSKILL.LV skillLevel )
    {
        // 「※」
        string kome = TextResources.GetText( "TXT_NAME__00008", false );

        string resName = spSkill.SpSkillName;

        switch ( skillLevel )
        {
            case CSDEF.SPSKILL.LV.UNLOCKED_ENHANCED:       // 強化済み
                resName += " " + kome;
                break;

            case CSDEF.SPSKILL.LV.UNLOCKED_SUPER_ENHANCED: // 超強化済み
                resName += " " + kome + kome;
                break;
        }

        return resName;
    }

    public static string GetSpSkillName( this MasterCardSpSkill spSkill, uint skillLevel )
    {
        return GetSpSkillName( spSkill, ( CSDEF.SPSKILL.LV )skillLevel );
    }

}
