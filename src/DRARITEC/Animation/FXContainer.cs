/*
 * Holds named FX entries and plays pooled instances of their prefabs at mount points. Play looks
 * up an entry by name and sets the mount points of the prefab's IMountableFX component. It stops
 * any instance already playing under that name, then pops a new instance parented under the first
 * mount point and records it. Stop and OnDestroy stop instances and hand them back to the pool. At
 * most one instance plays per entry name.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Unity;
using DRARITEC.Unity.ObjectPool;
using UnityEngine;

namespace DRARITEC.Animation
{
	public class FXContainer : MonoBehaviour
	{
		[SerializeField]
		private List<FXContainerEntry>      _containerEntries = new List<FXContainerEntry>
		                                                        { new FXContainerEntry { EntryName = "New Entry" }};
		/// <summary>
		/// Keyed by entry name; holds the single live instance for each name.
		/// </summary>
		private IDictionary<string, PlayingFX> _playingFxs       = new Dictionary<string, PlayingFX>();

		public IEnumerable<FXContainerEntry> ContainerEntries => _containerEntries;

		/// <summary>
		/// Stops and returns every playing instance, so none outlives the container.
		/// </summary>
		public void OnDestroy()
		{
			foreach (var playingFx in _playingFxs)
				playingFx.Value.Stop();
			
			_playingFxs.Clear();
		}

		public void AddNewEntry()
		{
			_containerEntries.Add(new FXContainerEntry());
		}

		public void RemoveEntry(FXContainerEntry entry)
		{
			if (_containerEntries.Contains(entry))
				_containerEntries.Remove(entry);
		}

		/// <summary>
		/// mountPoints is enumerated several times, so it should be a fixed collection. The first
		/// element becomes the parent of the pooled instance; without it nothing plays.
		/// </summary>
		public void Play(string entryName, IEnumerable<GameObject> mountPoints)
		{
			Debug.LogWarning("Play " + entryName);

			// The first entry with the name wins; later entries with the same name are never
			// played.
			var entry = _containerEntries.FirstOrDefault(ci => ci.EntryName == entryName);

			if (entry == null)
			{
				Debug.LogError($"Either couldn't find FXEntry for \"{entryName}\" or something is missing inside it.");
				return;
			}

			if (entry.PrefabFX == null)
			{
				Debug.LogError("Missing prefab on " + entry.EntryName);
				return;
			}

			if (mountPoints.Count() == 0 || mountPoints.First() == null)
			{
				Debug.LogError("Missing mount point on " + entry.EntryName);
				return;
			}

			IMountableFX mountableFxComponent = GetMountableFX(entry);

			// Mount points are written to the component of the entry's prefab object before the
			// instance is popped. A null point is skipped without advancing the index, so later
			// points shift down. For example, [A, null, B] sets A at 0 and B at 1, leaving i at 2.
			if (mountableFxComponent != null)
			{
				int i = 0;
				foreach (GameObject mountPoint in mountPoints)
				{
					if (mountPoint != null)
						mountableFxComponent.SetMountPoint(i++, mountPoint.transform);
					else
					{
						Debug.LogError("Null mount point for '" + entry.EntryName + "'");
					}
				}

				if (i < mountableFxComponent.MountPointsCount)
				{
					Debug.LogError("Not enougth mount points for '" + entry.EntryName + "'");
				}
			}

			PlayingFX playingFx;
			// Playing the same name again replaces the running instance instead of stacking a
			// second one.
			if (_playingFxs.TryGetValue(entryName, out playingFx))
			{
				playingFx.Stop();
				_playingFxs.Remove(entryName);
			}

			playingFx = new PlayingFX(
				PoolManagerSingleton.Pop(
					entry.PrefabFX.gameObject, Vector3.zero, mountPoints.First().transform, true));
			_playingFxs.Add(entryName, playingFx.Play());
		}

		public void Stop(string entryName)
		{
			Debug.LogWarning("Stop " + entryName);

			PlayingFX playingFx;
			if (_playingFxs.TryGetValue(entryName, out playingFx))
			{
				playingFx.Stop();
				_playingFxs.Remove(entryName);
			}
		}

		public int GetMountPointsCount(string entryName)
		{
			var entry = _containerEntries.FirstOrDefault(ci => ci.EntryName == entryName);

			if (entry != null && entry.PrefabFX != null)
			{
				IMountableFX mountableFxComponent = GetMountableFX(entry);

				if (mountableFxComponent != null)
					return mountableFxComponent.MountPointsCount;
			}

			// An unknown entry, an entry without a prefab, or a prefab without IMountableFX, counts
			// as a single mount point.
			return 1;
		}

		/// <summary>
		/// Returns the first IMountableFX on the prefab's GameObject, or null when there is none.
		/// </summary>
		private static IMountableFX GetMountableFX(FXContainerEntry entry)
		{
			var components = entry.PrefabFX.gameObject.GetComponents(typeof(IMountableFX));

			if (components != null && components.Length > 0)
				return components[0] as IMountableFX;
			
			return null;
		}
	}
}
