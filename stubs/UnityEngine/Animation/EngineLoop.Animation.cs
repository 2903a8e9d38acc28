// Stand-in for the Unity engine: the frame's animation step (animators, legacy animations, particle systems).
namespace UnityEngine
{
    internal static partial class EngineLoop
    {
        /// <summary>Advances every active, enabled Animator and Animation, and every active ParticleSystem.</summary>
        static partial void AnimationStep()
        {
            float deltaTime = Time.deltaTime;
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator != null && animator.isActiveAndEnabled)
                {
                    animator.Step(deltaTime);
                }
            }
            foreach (Animation animation in Object.FindObjectsOfType<Animation>())
            {
                if (animation != null && animation.isActiveAndEnabled)
                {
                    animation.Step(deltaTime);
                }
            }
            foreach (ParticleSystem particleSystem in Object.FindObjectsOfType<ParticleSystem>())
            {
                if (particleSystem != null)
                {
                    particleSystem.Step(deltaTime);
                }
            }
        }

        /// <summary>Animation keeps no static state besides the active render texture.</summary>
        static partial void AnimationReset()
        {
            RenderTexture.active = null;
        }
    }
}
