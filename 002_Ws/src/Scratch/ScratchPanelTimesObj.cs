/*
 * Panel that shows the scratch multiplier as "*N". Ranges set in the inspector choose the font and
 * whether the special effect plays. The first range that contains the value wins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Scratch
{
    public class ScratchPanelTimesObj : ScratchPanelBaseObj
    {
        [Serializable]
        private class TimesInfo
        {
            public Font Font;
            public uint Start;
            public uint End;
            public bool IsSpecialEffect;

            /// <summary>
            /// Both bounds are inclusive. For example, Start 5 and End 9 match 5 through 9.
            /// </summary>
            public bool IsAdequate(uint times)
            {
                if(Start <= times && times <= End)
                {
                    return true;
                }

                return false;
            }
        }

        [SerializeField] private Text _TextTimes = null;
        [SerializeField] private List<TimesInfo> _TimesInfos = new List<TimesInfo>();

        private uint _Times;


        public IEnumerator SetUp(uint times)
        {
            SetUp();
            _Times = times;

            SetTimesText();

            yield return null;
        }

        private void SetTimesText()
        {
            // For example, times 3 displays "*3".
            _TextTimes.text = "*" + _Times.ToString();

            // The first entry's font is the fallback when no range matches, so the list must not
            // be empty.
            Font font = _TimesInfos[0].Font;
            foreach(TimesInfo info in _TimesInfos)
            {
                if(info.IsAdequate(_Times))
                {
                    font = info.Font;
                    break;
                }
            }
            _TextTimes.font = font;
        }

        protected override bool IsSpecialEffect()
        {
            // When no range matches, the normal effect is used.
            bool ret = false;
            foreach(TimesInfo info in _TimesInfos)
            {
                if(info.IsAdequate(_Times))
                {
                    ret = info.IsSpecialEffect;
                    break;
                }
            }

            return ret;
        }
    }
}
