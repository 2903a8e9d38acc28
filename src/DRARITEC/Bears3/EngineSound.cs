/*
 * Plays and stops the serialized Sound, passing this object's transform to each call.
 */
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.Bears3
{
    public class EngineSound : MonoBehaviour
    {
        [SerializeField] private Sound _sound;

        public void Play()
        {
            _sound.Play(transform);
        }

        public void Stop()
        {
            _sound.Stop(transform);
        }
    }
}
