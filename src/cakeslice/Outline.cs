/*
 * Registers this renderer with the OutlineEffect on each camera that has one when enabled, and
 * unregisters it on disable, so toggling enabled shows or hides the outline.
 */
namespace cakeslice
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;
	
	[ExecuteInEditMode]
	[RequireComponent(typeof(Renderer))]
	public class Outline : MonoBehaviour
	{
		public int color = 0;
		
		[HideInInspector]
		public int originalLayer;
		[HideInInspector]
		public Material[] originalMaterials;

		public bool eraseRenderer = false;
		
		public Renderer Renderer { get; private set; }
		
		void Awake()
		{
			// Set in Awake, which runs before OnEnable, so Renderer is ready when this outline is
			// handed to the effects.
			Renderer = GetComponent<Renderer>();
		}
		
		void OnEnable()
		{
			IEnumerable<OutlineEffect> effects = Camera.allCameras.AsEnumerable()
				.Select(c => c.GetComponent<OutlineEffect>())
					.Where(e => e != null);
			
			foreach (OutlineEffect effect in effects)
				effect.AddOutline(this);
		}
		
		void OnDisable()
		{
			IEnumerable<OutlineEffect> effects = Camera.allCameras.AsEnumerable()
				.Select(c => c.GetComponent<OutlineEffect>())
					.Where(e => e != null);
			
			foreach (OutlineEffect effect in effects)
				effect.RemoveOutline(this);
		}
	}
}
