/*
 * ScriptableObject data that UniXml's loaders accept in place of a text asset and pass to
 * copyFrom: a keeper flag, four Color32 values and five type numbers that start at 1;
 * CompiledEditUniLayerXml adds three parts numbers.
 */
using UnityEngine;

namespace model3d
{
    internal class CompiledUniXml : ScriptableObject
    {
        public bool IsKeeper;
        public Color32 TeamMainColor;
        public Color32 TeamSubColor;
        public Color32 NameColor;
        public Color32 BackNumberColor;
        public int ShortCollorType = 1;
        public int LongCollorType = 1;
        public int ShortSleeveType = 1;
        public int LongSleeveType = 1;
        public int PantsType = 1;
    }

    internal class CompiledEditUniLayerXml : CompiledUniXml
    {
        public int BasePartsNo;
        public int MainPartsNo;
        public int SubPartsNo;
    }
}
