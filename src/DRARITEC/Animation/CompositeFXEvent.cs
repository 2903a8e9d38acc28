/*
 * An animation event that plays a named entry of an FXContainer at one or more mount points. Mount
 * point 0 lives in _mountPoint, and any further points live in _mountPoints. That array is resized
 * on demand to the container's count for the FX name. Play copies _mountPoint into slot 0 before
 * handing over the array, so FXContainer must be assigned before Play. Stop and Leave end the
 * effect only if it is playing and StayOnScene is off.
 */
using System;
using UnityEngine;

namespace DRARITEC.Animation
{
	[Serializable]
	public class CompositeFXEvent : IAnimationEvent
	{
		[SerializeField]
		private String                _subStateName   = string.Empty;
		[SerializeField]
		private float                 _timeToPlay    = 1f;
		[SerializeField]
		private float                 _timeToStop    = -1f;
		[SerializeField]
		public bool                   _stayOnScene       = false;
		[SerializeField]
		private String                _animationName  = string.Empty;
		[SerializeField]
		private String                _fxName  = string.Empty;
		[SerializeField]
		private GameObject            _mountPoint;
		/// <summary>
		/// Slot 0 is overwritten by Play; slots from 1 hold the extra mount points.
		/// </summary>
		[SerializeField]
		private GameObject[]          _mountPoints = new GameObject[1];

		public FXContainer FXContainer;

		/// <summary>
		/// Keeps Stop from stopping an effect this event did not start or already stopped.
		/// </summary>
		private bool                  _playing = false;

		public string SubStateName {
			get { return _subStateName; }
			set { _subStateName = value; }
		}

		public float TimeToPlay {
			get { return _timeToPlay; }
			set { _timeToPlay = value; }
		}

		public float TimeToStop {
			get { return _timeToStop; }
			set { _timeToStop = value; }
		}

		public bool StayOnScene {
			get { return _stayOnScene; }
			set { _stayOnScene = value; }
		}

		public string AnimationName {
			get { return _animationName; }
			set { _animationName = value; }
		}

		public string FXName {
			get { return _fxName; }
			set { _fxName = value; }
		}

		public GameObject MountPoint {
			get { return _mountPoint; }
			set { _mountPoint = value;  }
		}

		public int MountPointsCount {
			// With no container assigned, a single mount point is assumed.
			get { return FXContainer != null ? FXContainer.GetMountPointsCount(_fxName) : 1; }
		}

		public GameObject GetMountPoint(int idx)
		{
			if (idx == 0) return _mountPoint;

			// The array grows or shrinks lazily; for example, with a count of 3 and a length of 1
			// it is resized to 3 and keeps element 0.
			if (_mountPoints.Length != MountPointsCount)
				Array.Resize(ref _mountPoints, MountPointsCount);

			return _mountPoints[idx];
		}

		public void SetMountPoint(int idx, GameObject obj)
		{
			if (idx == 0)
				_mountPoint = obj;
			else
			{
				if (_mountPoints.Length != MountPointsCount)
					Array.Resize(ref _mountPoints, MountPointsCount);

				_mountPoints[idx] = obj;
			}
		}

		public void Enter()
		{ }

		public void Play()
		{
			_mountPoints[0] = _mountPoint;

			FXContainer.Play(_fxName, _mountPoints);
			_playing = true;
		}

		public void Stop()
		{
			// With StayOnScene set, the effect keeps running and _playing stays true.
			if (_playing && _stayOnScene == false)
			{
				FXContainer.Stop(_fxName);
				_playing = false;
			}
		}

		public void Leave()
		{
			Stop();
		}
	}
}
