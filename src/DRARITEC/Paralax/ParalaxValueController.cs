/*
 * Smooths device tilt into a progress value for parallax. Each frame the accelerometer X reading
 * is scaled so that 0.5 reaches full range, clamped to [-1, 1], and the stored progress moves
 * towards it at 2 units per second unless it is already within 0.1.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Paralax
{
    public class ParalaxValueController : SceneObject {
        [SerializeField][Range(-1, 1)]
        private float _paralaxProgress;

        [Range(-1, 1)]
        private float _paralaxProgressNew;

        private float _currentProgress;
        private const float maxValue = 0.5f;
        private float _step;

        public float ParalaxProgress{ get { return _paralaxProgress; } }

        public void Update()
        {
            // Dividing by maxValue doubles the reading: x 0.3 gives 0.6, while x 0.8 gives 1.6,
            // which is clamped to 1.
            _currentProgress = ProgressLimit(Input.acceleration.x / maxValue);

            // Inside this 0.1 band the progress stays where it is.
            if (Mathf.Abs(ParalaxProgress - _currentProgress) < 0.1f) return;
            
            // The step is deltaTime based: at 60 fps each frame moves about 0.033 towards the
            // target.
            if (_currentProgress > ParalaxProgress)
                _paralaxProgress += 2f * Time.deltaTime;
            else 
                _paralaxProgress -= 2f * Time.deltaTime;
        }

        private float ProgressLimit(float currentProgress)
        {
            if (currentProgress > 0)
                currentProgress = currentProgress > 1 ? 1 : currentProgress;
            
            else if (currentProgress < 0)
                currentProgress = currentProgress < -1 ? -1 : currentProgress;
            
            return currentProgress;
        }
    }
}
