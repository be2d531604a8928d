// Stand-in of the Dynamic Fog & Mist plug-in: the fog holds its preset. Nothing is drawn.
using UnityEngine;

namespace DynamicFogAndMist
{
    public enum FOG_PRESET { Clear, Mist, Fog, HeavyFog }

    public class DynamicFogBase : MonoBehaviour
    {
        public FOG_PRESET preset = FOG_PRESET.Clear;
        internal FOG_PRESET appliedPreset;

        public void UpdateMaterialProperties() => appliedPreset = preset;
    }

    public class DynamicFog : DynamicFogBase
    {
    }
}
