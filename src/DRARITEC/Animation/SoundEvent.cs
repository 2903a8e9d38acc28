/*
 * An animation event that plays a Sound on a transform, using ParentSound when it is set and
 * TargetGameObject's transform otherwise. With IsSmooth, the volume change goes through
 * VolumeController using Smooth as its value. Play skips a sound that is already playing, and Stop
 * skips one that is not. Leave stops the sound without that check, and Enter does nothing.
 */
using DRARITEC.Audio;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.Animation
{
	public class SoundEvent : IAnimationEvent
	{
		[SerializeField]
		private string      _subStateName   = string.Empty;
		[SerializeField]
		private float       _timeToPlay    = 1f;
		[SerializeField]
		private float       _timeToStop    = -1f;
		[SerializeField]
		private string      _animationName  = string.Empty;
		[SerializeField]
		private Sound       _sound = Sound.None;
		[SerializeField]
		private Transform   _parentSound;
		[SerializeField]
		private bool        _isSmooth;
		[SerializeField]
		private float       _smooth;
		[SerializeField]
		private GameObject  _targetGameObject;

		public string SubStateName {
			get { return _subStateName; }
			set { _subStateName = value; }
		}

		public Sound Sound {
			get { return _sound; }
			set { _sound = value; }
		}

		public float TimeToPlay {
			get { return _timeToPlay; }
			set { _timeToPlay = value; }
		}

		public Transform ParentSound {
			get { return _parentSound; }
			set { _parentSound = value; }
		}

		public float TimeToStop {
			get { return _timeToStop; }
			set { _timeToStop = value; }
		}

		public bool IsSmooth {
			get { return _isSmooth; }
			set { _isSmooth = value; }
		}

		public float Smooth {
			get { return _smooth; }
			set { _smooth = value; }
		}

		public string AnimationName {
			get { return _animationName; }
			set { _animationName = value; }
		}

		public GameObject TargetGameObject
		{
			get { return _targetGameObject; }
			set { _targetGameObject = value; }
		}

		public void Enter()
		{ }

		public void Play()
		{
			if (_sound.IsPlaying()) return;

			// The volume change starts before playback and has no callback.
			if (IsSmooth)
				VolumeController.Instance.ChangeSoundVolume(_sound.ToString(), Smooth, null);

			// Unity's object truth test sends an unassigned or destroyed parent to the target
			// object's transform instead.
			if (_parentSound)
				_sound.Play(_parentSound);
			else
				_sound.Play(TargetGameObject.transform);
		}

		public void Stop()
		{
			if (_sound.IsPlaying() == false) return;

			// With IsSmooth, the fade's callback stops the sound where it plays once the fade ends.
			if (IsSmooth)
			{
				VolumeController.Instance.ChangeSoundVolume(
					_sound.ToString(),
					Smooth, () => _sound.Stop(_parentSound ? _parentSound : TargetGameObject.transform));
			}
			else if (_parentSound)
				_sound.Stop(_parentSound);
			else
				_sound.Stop(TargetGameObject.transform);
		}

		/// <summary>
		/// Unlike Stop, this does not check whether the sound is playing before stopping or fading
		/// it.
		/// </summary>
		public void Leave()
		{
			if (IsSmooth)
			{
				VolumeController.Instance.ChangeSoundVolume(
					_sound.ToString(), Smooth, () => _sound.Stop(_parentSound ? _parentSound : TargetGameObject.transform));
			}
			else if (_parentSound)
				_sound.Stop(_parentSound);
			else
				_sound.Stop(TargetGameObject.transform);
		}
	}
}
