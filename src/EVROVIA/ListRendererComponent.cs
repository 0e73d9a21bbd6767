/*
 * Collects, once at construction, every SpriteRenderer and ParticleSystemRenderer in an object's
 * hierarchy into one list, and every SortingGroup into another.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace EVROVIA
{
	public class ListRendererComponent
	{
		public List<Renderer> Renderers;
		public List<SortingGroup> SortGroups;

		public ListRendererComponent(GameObject obj)
		{
			Renderers = new List<Renderer>();
			SortGroups = new List<SortingGroup>();

			// GetComponentsInChildren includes the object itself and, by default, skips inactive
			// children, so children added or activated later are not listed.
			SpriteRenderer[] childrenSpriteRenderer =
				obj.transform.GetComponentsInChildren<SpriteRenderer>();
			foreach (var item in childrenSpriteRenderer)
			{
				Renderers.Add(item);
			}

			ParticleSystemRenderer[] childrenPartRenderer =
				obj.transform.GetComponentsInChildren<ParticleSystemRenderer>();
			foreach (var item in childrenPartRenderer)
			{
				Renderers.Add(item);
			}

			SortingGroup[] childSortGroups =
				obj.transform.GetComponentsInChildren<SortingGroup>();
			foreach (var item in childSortGroups)
			{
				SortGroups.Add(item);
			}
		}
	}
}
