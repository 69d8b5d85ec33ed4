/*
 * Serializable record that pairs a uniform parts kind and a part number with a Color32 edit
 * colour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using model3d;
namespace model3d
{
    [Serializable]
    struct EditUniformLayerConfig
    {
        public EditUniformPartsKind PartsKind;
        public int PartsNo;
        public Color32 EditColor;
    }
}
