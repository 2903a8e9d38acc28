/*
 * Plays a configured sound, tap by default, whenever the Button on the same object is clicked.
 * Without a Button, the component removes itself at Start.
 */
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class SoundButton : MonoBehaviour
    {
        [SerializeField]
        private Sound _sound = DRARITEC.Audio.Sound.Tap;

        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();
            if (_button == null)
            {
                Destroy(this);
                return;
            }
            _button.onClick.AddListener(() => _sound.Play());
        }
    }
}
