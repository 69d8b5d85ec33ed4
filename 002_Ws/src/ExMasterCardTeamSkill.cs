/*
 * Fills a team skill's description format with every nonzero parameter divided by ten, so a stored
 * 25 becomes "2.5". With no nonzero parameters, the raw description is returned unformatted.
 */
using System;
using System.Collections.Generic;

using Ws;

internal static class ExMasterCardTeamSkill
{
    public static string GetTeamSkillDesc( this MasterCardTeamSkill teamSkill )
    {
        List< string > list = new List< string >();

        foreach ( var item in teamSkill.GetParams() )
        {
            if ( item.Value != 0 )
            {
                list.Add( ( item.Value / 10f ).ToString() );
            }
        }

        string desc;

        if ( list.Count > 0 )
        {
            desc = String.Format( teamSkill.Desc, list.ToArray() );
        }
        else
        {
            desc = teamSkill.Desc;
        }


        return desc;
    }
}
