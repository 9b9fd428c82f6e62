// TextMeshPro stand-in: TMP_Asset and TMP_FontAsset (plain stand-in: a data asset holding its material and fallback list).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public partial class TMP_Asset : ScriptableObject
    {
        public Material material;
    }

    public partial class TMP_FontAsset : TMP_Asset
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }
}
