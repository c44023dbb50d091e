/*
 * Singleton that spawns short-lived fire particle effects: Awake registers the instance and sets
 * the effect's sorting layer, and Explosion clones the effect at a position and schedules the
 * clone's removal.
 */
using UnityEngine;

public class SpecialEffectsScript : MonoBehaviour
{
		public static SpecialEffectsScript Instance;
		public ParticleSystem fireEffect;


		void Awake()
		{
        

				// register the singleton
				if (Instance != null)
						Debug.LogError ("Multiple instances of SpecialEffectsHelper!");
				// A second instance logs an error but still replaces Instance.
				Instance = this;

			
		// Drawn on the Galaxy layer at order -50, behind higher orders in that layer.
		fireEffect.GetComponent<Renderer>().sortingLayerName = "Galaxy"; 
		fireEffect.GetComponent<Renderer>().sortingOrder = -50; 
			
		}


		public void Explosion (Vector3 position)
		{
				instantiate (fireEffect, position);
		}
		

		ParticleSystem instantiate (ParticleSystem prefab, Vector3 position)
		{
				// The clone is destroyed startLifetime seconds after it is spawned.
				ParticleSystem newParticleSystem = Instantiate (
			                                   prefab,
			                                   position,
			                                   Quaternion.identity
			                           ) as ParticleSystem;
				// Make sure it will be destroyed
				Destroy (
					newParticleSystem.gameObject,
					newParticleSystem.startLifetime
				);

				return newParticleSystem;
		}
}
