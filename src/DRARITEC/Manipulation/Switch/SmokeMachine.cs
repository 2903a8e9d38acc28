/*
 * A smoke machine whose open/closed state is stored in PlayerPrefs under "SmokeMachine". Open
 * saves 1 and starts every particle system. Close saves 0 and stops their emission. Start
 * reapplies the saved state.
 */
using DRARITEC.Audio;
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch
{
    class SmokeMachine : AnimationOpenCloseSwitch
    {
        [SerializeField]
        private ParticleSystem[] _particles;

        private const string _key = "SmokeMachine";

        public void Start()
        {
            // With no saved value, the base switch's initial state is left untouched.
            if (!PlayerPrefs.HasKey(_key)) {
                return;
            }
            // Reapplying writes the same value back to PlayerPrefs.
            if (PlayerPrefs.GetInt(_key, 0) == 0) {
                Close();
            }
            else {
                Open();
            }
        }

        public override void Switch()
        {
            base.Switch();
        }

        public override void Close()
        {
            base.Close();
            PlayerPrefs.SetInt(_key, 0);
            _particles.ForEach(particle => {
                particle.enableEmission = false;
                particle.Stop();
            });
        }

        public override void Open()
        {
            base.Open();
            PlayerPrefs.SetInt(_key, 1);
            _particles.ForEach(particle => {
                particle.enableEmission = true;
                particle.Play();                
            });            
        }
    }
}
