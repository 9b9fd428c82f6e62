/*
 * Ties a GameObject's Renderer to an ECS entity so that sort-order systems can process it. On
 * enable it registers the components it needs through GameObjectEntityRequiring, adds
 * SpriteSortOrder, applies any parent link as SortOrderLinkTo and requests a forced update. On
 * disable it withdraws those requirements and components. Changing LinkTo or LinkToAdd reapplies
 * the parent link once the entity is set up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Sirenix.OdinInspector;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using static Evrivik.NewPerspectiveSortOrder;

namespace Evrivik {
	public class PerspectiveSortOrder : MonoBehaviour {

		[SerializeField]
		private Renderer linkTo;
		public Renderer LinkTo { 
			get { return linkTo; } 
			set {
				linkTo = value;
				updateParentLink();
			}
		}
		[SerializeField]
		private int linkToAdd;
		public int LinkToAdd {
			get { return linkToAdd; }
			set {
				linkToAdd = value;
				updateParentLink();
			}
		}

		/// <summary>
		/// Does nothing until setupEntitiy has run. A null linkTo removes the link. Otherwise the
		/// parent gets a PerspectiveSortOrder if it has none, and the link stores the parent's
		/// entity plus linkToAdd.
		/// </summary>
		private void updateParentLink () {
			if (!initialized) {
				return;
			}
			if (linkTo != null) {
				cachedParentPSO = linkTo.GetComponent<PerspectiveSortOrder>();
				if (cachedParentPSO == null) {
					cachedParentPSO = linkTo.gameObject.AddComponent<PerspectiveSortOrder>();
				}
				// When the parent's entity is not ready yet, the link is retried one frame later
				// instead of being built with a null parent.
				if (cachedParentPSO.entityLink == null || cachedParentPSO.entityLink.Entity == Entity.Null) {
					StartCoroutine(deferedUpdateParent());
					return;
				}
				entityLink.EntityManager.AddComponent<SortOrderLinkTo>(entityLink.Entity);
				entityLink.EntityManager.AddComponentData(entityLink.Entity, new SortOrderLinkTo {
					parent = cachedParentPSO.entityLink.Entity,
					sortOrderToAdd = linkToAdd
				});
			} else {
				entityLink.EntityManager.RemoveComponent<SortOrderLinkTo>(entityLink.Entity);
			}
		}

		private PerspectiveSortOrder cachedParentPSO;

		private GameObjectEntityRequiring entityLink;

		private bool initialized;

		[SerializeField]
		private bool autoLinkToParent;

		/// <summary>
		/// Waits one frame before retrying. If the parent is still not ready, the retry schedules
		/// another one, so this repeats each frame.
		/// </summary>
		private IEnumerator deferedUpdateParent () {
			yield return null;
			updateParentLink();
		}
		private void Start () {
			if (autoLinkToParent) {

				// GetComponentsInParent includes this component itself, so the loop skips it and
				// takes the nearest other match up the hierarchy.
				var parents = GetComponentsInParent<PerspectiveSortOrder>();
				PerspectiveSortOrder foundParent = null;
				foreach (var p in parents) {
					if (p != this) {
						foundParent = p;
						break;
					}
				}
				if (foundParent != null) {
					LinkTo = foundParent.GetComponent<Renderer>();
				}

			}

			// Assigning the property to itself runs the setter, which applies a link set in the
			// inspector even when auto-linking found nothing.
			LinkTo = LinkTo;
		}
	
		private bool setup;
		private bool isRectTransform;

		/// <summary>
		/// Setup must come before updateParentLink, because that method returns early while
		/// initialized is false.
		/// </summary>
		private void OnEnable() {
			isRectTransform = transform is RectTransform;
			setupEntitiy();
			updateParentLink();
			ForceUpdate(300);
		}

		private void setupEntitiy () {
			if (initialized) {
				return;
			}
			entityLink = GameObjectEntityRequiring.SetupEntityRequirement(this);
			entityLink.RequireComponentInSystem<LocalToWorld>(this);
			entityLink.RequireComponentInSystem<OnScreen>(this);
			entityLink.RequireComponentInSystem<CopyTransformFromGameObject>(this);
			entityLink.RequireObjectComponentInSystem(this, transform);
			var myRend = GetComponent<Renderer>();
			// Only particle and sprite renderers are registered as object components. Every
			// renderer still gets its bounds registered.
			switch (myRend) {
				case ParticleSystemRenderer r:
					entityLink.RequireObjectComponentInSystem(this, r);
					break;
				case SpriteRenderer r:
					entityLink.RequireObjectComponentInSystem(this, r);
					break;
			}
			entityLink.RequireComponentInSystem(this, new RendererBounds {
				Bounds = new Bounds2D(myRend.bounds)
			});
			entityLink.EntityManager.AddComponent<SpriteSortOrder>(entityLink.Entity);
			initialized = true;
		}

		private void OnDisable() {
			// Clearing the flag makes the next OnEnable build the entity requirements again.
			initialized = false;
			// Skips cleanup when the entity world has already been disposed.
			if (entityLink == null || !entityLink.EntityManager.IsCreated) {
				return;
			}
			entityLink.UnrequireComponentInSystem<CopyTransformFromGameObject>(this);
			if (!isRectTransform) {
				entityLink.UnrequireComponentInSystem<Transform>(this);
			} else {
				entityLink.UnrequireComponentInSystem<RectTransform>(this);
			}
			entityLink.UnrequireComponentInSystem<RendererBounds>(this);
			entityLink.UnrequireComponentInSystem<LocalToWorld>(this);
			entityLink.UnrequireComponentInSystem<SpriteRenderer>(this);
			entityLink.UnrequireComponentInSystem<ParticleSystemRenderer>(this);

			entityLink.EntityManager.RemoveComponent<SortOrderLinkTo>(entityLink.Entity);
			entityLink.EntityManager.RemoveComponent<SpriteSortOrder>(entityLink.Entity);
			entityLink.EntityManager.RemoveComponent<ForceUpdatePSO>(entityLink.Entity);
		}

		private void OnDestroy() {
			if (entityLink != null) {
				entityLink.UnrequireEntity(this);
				entityLink = null;
			}
		}

		/// <summary>
		/// Merges the request with any pending one. A pending -1 always stays -1; otherwise the
		/// larger count wins. For example, a pending 100 with a request of 300 becomes 300.
		/// </summary>
		public void ForceUpdate (int tries = 300) {
			if (entityLink == null || !entityLink.EntityManager.IsCreated|| entityLink.Entity == Entity.Null) {
				return;
			}
			if (entityLink.EntityManager.HasComponent<ForceUpdatePSO>(entityLink.Entity)) {
				var fup = entityLink.EntityManager.GetComponentData<ForceUpdatePSO>(entityLink.Entity);
				entityLink.EntityManager.SetComponentData<ForceUpdatePSO>(entityLink.Entity, new ForceUpdatePSO { Tries = fup.Tries == -1 ? -1 : math.max(fup.Tries, tries) });
			} else {
				entityLink.EntityManager.AddComponent<ForceUpdatePSO>(entityLink.Entity);
				entityLink.EntityManager.AddComponentData<ForceUpdatePSO>(entityLink.Entity, new ForceUpdatePSO { Tries = tries });
			}
		}

	}

}
