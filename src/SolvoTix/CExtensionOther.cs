/*
 * Unity extension helpers that fetch or add a component, look up an active, enabled behaviour and
 * log when the object is null, and check whether an integer lies in an inclusive range.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace SolvoTix {
	public static class CExtensionOther {
		[PublicAPI]
		public static T GetOrAddComponent<T>(this Component child) where T : Component {
			var component = child.GetComponent<T>();
			// Unity's null check also treats a destroyed component as null, so one is added.
			if (component == null) {
				component = child.gameObject.AddComponent<T>();
			}

			return component;
		}

		public static T GetOrAddComponent<T>(this GameObject pGo) where T : Component {
			var lElement = pGo.GetComponent<T>();
			if (lElement == null)
				lElement = pGo.AddComponent<T>();
			return lElement;
		}

		public static bool TryGetObjectComponent<T>(GameObject pGo, out T pComponent) where T : MonoBehaviour {
			if (pGo == null) {
				CDebug.LogError("pGo is null");
				pComponent = null;
				return false;
			}

			var lNewComponent = pGo.GetComponent<T>();
			// A component that exists but is disabled or inactive is reported as not found.
			if (lNewComponent && lNewComponent.isActiveAndEnabled) {
				pComponent = lNewComponent;
				return true;
			}

			pComponent = null;
			return false;
		}

		public static bool IsWithin(this int pValue, int pMinimum, int pMaximum) {
			// Both bounds are inclusive, so 5.IsWithin(1, 5) is true.
			return pValue >= pMinimum && pValue <= pMaximum;
		}
	}
}
