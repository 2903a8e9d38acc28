/*
 * Saves a controller's animation events into XML-serializable proxies and rebuilds them later. The
 * constructor splits the events into sound and composite FX events and turns each into its own
 * proxy. An event with a SubStateName is expanded into one proxy per matching leaf of the given
 * state tree, each carrying that state's full name. LoadSettings replaces the controller's event
 * list with fresh events built from the proxies. Scene references are found again by name under
 * the controller's transform. All audio events are restored before all composite ones, so the
 * original interleaving is not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DRARITEC.Audio;
using DRARITEC.Unity.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.Animation
{
	/// <summary>
	/// XmlSerializer writes the public fields shown; the parameterless constructor exists for
	/// deserialization.
	/// </summary>
	public class CharacterAnimationControllerXmlProxy
	{
		[XmlAttribute("Name")]
		public string                    Name;
		[XmlArray("AudioEvents")]
		public List<AudioEventProxy>     AudioEvents     = new List<AudioEventProxy>();
		[XmlArray("CompositeFXEvents")]
		public List<CompositeFXProxy>    CompositeFXEvents = new List<CompositeFXProxy>();

		public CharacterAnimationControllerXmlProxy()
		{ }

		public CharacterAnimationControllerXmlProxy(string name, BaseAnimationController controller, List<AnimationStateInfo> animationStateInfos = null)
		{
			Name = name;

			AddAudioEvents(
				controller.AnimationEvents.OfType<SoundEvent>(),
				animationStateInfos);
			AddCompositeFxEvents(
				controller.AnimationEvents.OfType<CompositeFXEvent>(),
				animationStateInfos);

			Debug.Log($"Made a backup for \"{controller.name}\".");
		}

		/// <summary>
		/// The controller's existing events are discarded, and the list is rebuilt only from the
		/// stored proxies.
		/// </summary>
		public void LoadSettings(ref BaseAnimationController controller)
		{
			controller.AnimationEvents = new List<IAnimationEvent>();

			foreach (AudioEventProxy origAeEvent in AudioEvents)
			{
				SoundEvent sound = new SoundEvent();
				origAeEvent.LoadSettings(ref sound, controller.transform);
				controller.AnimationEvents.Add(sound);
			}

			foreach (CompositeFXProxy origFxEvent in CompositeFXEvents)
			{
				CompositeFXEvent composite = new CompositeFXEvent();
				origFxEvent.LoadSettings(ref composite, controller.transform);
				controller.AnimationEvents.Add(composite);
			}

			Debug.Log($"Restored events count: {AudioEvents.Count} audio, {CompositeFXEvents.Count} composite fx");
			Debug.Log($"\"{controller.name}\" restored from backup.");
		}

		#region AnimationEvents Processing
		private void AddAudioEvents(IEnumerable<SoundEvent> events, List<AnimationStateInfo> animationStateInfos)
		{
			foreach (SoundEvent eventAE in events)
			{
				// Only a null SubStateName is saved as is; any other value, empty included, is
				// expanded over the states.
				if (eventAE.SubStateName == null)
				{
					AudioEvents.Add(new AudioEventProxy(eventAE));
					continue;
				}

				AddAudioEventForStates(eventAE, animationStateInfos);
			}
		}

		/// <summary>
		/// A matching state with children is not saved itself; its children are searched instead. A
		/// non-matching state with children is searched as well. Example: an event named "Base.Sit"
		/// over a state Base.Sit with children Base.Sit.Idle and Base.Sit.Up yields two proxies,
		/// named Base.Sit.Idle and Base.Sit.Up.
		/// </summary>
		private void AddAudioEventForStates(SoundEvent eventAE, List<AnimationStateInfo> animationStateInfos)
		{
			foreach (AnimationStateInfo state in animationStateInfos)
			{
				// Matches on equal names or when the state's dot-separated segments begin with the
				// event's, so "Base.Sit" matches "Base.Sit" and "Base.Sit.Idle" but not "Base.Sitting".
				if (state.FullName == eventAE.AnimationName || Contains(state.FullName.Split('.'), eventAE.AnimationName.Split('.')))
				{
					if (state.Child != null)
					{
						AddAudioEventForStates(eventAE, state.Child);
						continue;
					}

					// The name is swapped only while the proxy copies it and is then put back, so
					// later states still compare against the original name.
					var nameTemp = eventAE.AnimationName;
					eventAE.AnimationName = state.FullName;
					AudioEvents.Add(new AudioEventProxy(eventAE));
					eventAE.AnimationName = nameTemp;

					continue;
				}

				if (state.Child != null)
				{
					AddAudioEventForStates(eventAE, state.Child);
				}
			}
		}

		private void AddCompositeFxEvents(IEnumerable<CompositeFXEvent> events, List<AnimationStateInfo> animationStateInfos)
		{
			foreach (CompositeFXEvent eventFX in events)
			{
				if (eventFX.SubStateName == null)
				{
					CompositeFXEvents.Add(new CompositeFXProxy(eventFX));
					continue;
				}

				AddCompositeFxEventForStates(eventFX, animationStateInfos);
			}
		}

		/// <summary>
		/// Mirrors AddAudioEventForStates for composite FX events, with the same matching and
		/// recursion.
		/// </summary>
		private void AddCompositeFxEventForStates(CompositeFXEvent eventFX, List<AnimationStateInfo> animationStateInfos)
		{
			foreach (AnimationStateInfo state in animationStateInfos)
			{
				if (state.FullName == eventFX.AnimationName || Contains(state.FullName.Split('.'), eventFX.AnimationName.Split('.')))
				{
					if (state.Child != null)
					{
						AddCompositeFxEventForStates(eventFX, state.Child);
						continue;
					}

					string nameTemp = eventFX.AnimationName;
					eventFX.AnimationName = state.FullName;
					CompositeFXEvents.Add(new CompositeFXProxy(eventFX));
					eventFX.AnimationName = nameTemp;

					continue;
				}

				if (state.Child != null)
				{
					AddCompositeFxEventForStates(eventFX, state.Child);
				}
			}
		}

		/// <summary>
		/// Compares the arrays element by element; fullNames matches when it begins with names, so
		/// a parent state's name matches every state under it.
		/// </summary>
		private bool Contains(string[] fullNames, string[] names)
		{
			// Example: fullNames [Base, Sit, Idle] and names [Base, Sit] give true; a names array
			// longer than fullNames gives false at once.
			if (fullNames.Length < names.Length)
				return false;

			for (int i = 0; i < names.Length; i++)
			{
				if (fullNames[i] != names[i])
				{
					return false;
				}
			}
			return true;
		}
		#endregion
	}

	/// <summary>
	/// A flat copy of a SoundEvent; the parent sound transform is stored only by its name, and the
	/// target object is not stored.
	/// </summary>
	[XmlType("AudioEvent")]
	public class AudioEventProxy
	{
		[XmlAttribute("SubStateName")]
		public string      SubStateName;
		[XmlAttribute("AnimationName")]
		public string      AnimName;
		[XmlAttribute("TimeToPlay")]
		public float       TimeToPlay;
		/// <summary>
		/// Matches SoundEvent's default of -1 when the attribute is absent.
		/// </summary>
		[XmlAttribute("TimeToStop")]
		public float       TimeToStop = -1;
		[XmlAttribute("ParentSound")]
		public string    ParentSound;
		[XmlAttribute("Sound")]
		public Sound       Sound;
		[XmlAttribute("IsSmooth")]
		public bool      IsSmooth;
		[XmlAttribute("Smooth")]
		public float     Smooth;

		public AudioEventProxy()
		{ }

		public AudioEventProxy(SoundEvent parent)
		{
			SubStateName = parent.SubStateName;
			AnimName     = parent.AnimationName;
			// Proxies expanded per state store a play time of 0; only events with a null or empty
			// SubStateName keep their own time.
			TimeToPlay   = string.IsNullOrEmpty(SubStateName) ? parent.TimeToPlay : 0f;
			TimeToStop   = parent.TimeToStop;
			Sound        = parent.Sound;
			// Unity's object truth test stores an empty string for an unassigned or destroyed
			// parent.
			ParentSound  = parent.ParentSound ? parent.ParentSound.name : string.Empty;
			IsSmooth     = parent.IsSmooth;
			Smooth       = parent.Smooth;
		}

		/// <summary>
		/// The parent sound is looked up by name under the controller, and the target is always the
		/// controller's own GameObject.
		/// </summary>
		public void LoadSettings(ref SoundEvent target, Transform controllerTransform)
		{
			target.SubStateName       = SubStateName;
			target.AnimationName      = AnimName;
			target.TimeToPlay         = TimeToPlay;
			target.TimeToStop         = TimeToStop;
			target.Sound              = Sound;
			target.ParentSound        = string.IsNullOrEmpty(ParentSound) ? null : controllerTransform.FindChildByName(ParentSound);
			target.TargetGameObject   = controllerTransform.gameObject;
			target.IsSmooth           = IsSmooth;
			target.Smooth             = Smooth;
		}
	}

	[XmlType("CompositeFX")]
	public class CompositeFXProxy
	{
		[XmlAttribute("SubStateName")]
		public string     SubStateName;
		[XmlAttribute("AnimationName")]
		public string     AnimName;
		[XmlAttribute("TimeToPlay")]
		public float      TimeToPlay;
		[XmlAttribute("TimeToStop")]
		public float      TimeToStop;
		[XmlAttribute("StayOnScene")]
		public bool       StayOnScene;
		[XmlAttribute("FXName")]
		public string     FXName;
		[XmlArray("MountPoints")]
		[XmlArrayItem("MountPoint")]
		public string[]   MountPoints;

		public CompositeFXProxy()
		{ }

		public CompositeFXProxy(CompositeFXEvent parent)
		{
			this.SubStateName = parent.SubStateName;
			this.AnimName     = parent.AnimationName;
			this.TimeToPlay   = string.IsNullOrEmpty(SubStateName) ? parent.TimeToPlay : 0f;
			this.TimeToStop   = parent.TimeToStop;
			this.StayOnScene  = parent.StayOnScene;
			this.FXName       = parent.FXName;
			// Mount points are saved by GameObject name; entry 0 is the single _mountPoint. An
			// unassigned one is saved without a name and restored as null.
			this.MountPoints  = new string[parent.MountPointsCount];
			
			for (int i = 0; i < parent.MountPointsCount; i++)
			{
				MountPoints[i] = parent.GetMountPoint(i) ? parent.GetMountPoint(i).name : null;
			}
		}

		/// <summary>
		/// Mount point names are applied in array order, so entry 0 goes to the event's single
		/// mount point field; each name is searched recursively under the controller.
		/// </summary>
		public void LoadSettings(ref CompositeFXEvent target, Transform controllerTransform)
		{
			target.SubStateName  = this.SubStateName;
			target.AnimationName = this.AnimName;
			target.TimeToPlay    = this.TimeToPlay;
			target.TimeToStop    = this.TimeToStop;
			target.StayOnScene   = this.StayOnScene;
			target.FXName        = this.FXName;
			
			int i = 0;
			foreach (string mountPointName in MountPoints)
				target.SetMountPoint(i++, controllerTransform.gameObject.FindChildRecoursively(mountPointName));

			// The container is searched on the controller and its children.
			target.FXContainer = controllerTransform.GetComponentInChildren<FXContainer>();
		}
	}
}
