// Stand-in of the MirzaBeig particle systems plug-in: a group of particle systems that plays and stops.
// Nothing is drawn.
using UnityEngine;

namespace MirzaBeig.ParticleSystems
{
    public class ParticleSystems : MonoBehaviour
    {
        internal bool playing;

        public void play() => playing = true;

        public void stop() => playing = false;
    }
}
