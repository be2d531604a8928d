// Stand-in of the Ceto ocean plug-in: a flat sea (wave height 0 everywhere); the spectrum, overlays and foam
// trails hold their values. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Ceto
{
    public enum FOURIER_SIZE { LOW_32_CPU, MEDIUM_64_CPU, HIGH_128_CPU }

    public class WaveSpectrum : MonoBehaviour
    {
        public float windSpeed = 8f;
        public FOURIER_SIZE fourierSize = FOURIER_SIZE.MEDIUM_64_CPU;
    }

    public class OverlayFoamTexture
    {
        public float alpha = 1f;
    }

    public class WaveOverlay
    {
        public Vector3 Position;
        public float Rotation;
        public Vector2 HalfSize;
        internal float Height;
        public bool Hide;
        public OverlayFoamTexture FoamTex;

        public WaveOverlay(Vector3 position, float rotation, Vector2 halfSize, float height)
        {
            Position = position;
            Rotation = rotation;
            HalfSize = halfSize;
            Height = height;
        }

        public virtual void UpdateOverlay()
        {
        }
    }

    public class OverlayManager
    {
        internal readonly List<WaveOverlay> Overlays = new List<WaveOverlay>();

        public void Add(WaveOverlay overlay) => Overlays.Add(overlay);
    }

    public class Ocean : MonoBehaviour
    {
        public static Ocean Instance { get; private set; }
        public OverlayManager OverlayManager = new OverlayManager();

        public WaveSpectrum Spectrum => GetComponent<WaveSpectrum>();

        void Awake() => Instance = this;

        public float QueryWaves(float x, float z) => 0f;
    }

    public class AddFoamTrail : MonoBehaviour
    {
        public float alpha = 1f;
    }
}
