namespace CraftingDead {
	using UnityEngine;
	/// <summary>
	/// On the pooled torch light: intensity and range go to the Light on the same object, and
	/// isGenerated tells a light merged from several torches from one torch's own light.
	/// </summary>
	public class CTorchLight : MonoBehaviour {
		public bool isGenerated;

		Light _pointLight;

		/// <summary>
		/// Taken on first use, since a pooled object may be handed out before it ever woke.
		/// </summary>
		Light pointLight {
			get {
				if (this._pointLight == null) {
					this._pointLight = this.GetComponent<Light>();
				}
				return (this._pointLight);
			}
		}

		public float intensity {
			get { return (this.pointLight.intensity); }
			set { this.pointLight.intensity = value; }
		}

		public float range {
			get { return (this.pointLight.range); }
			set { this.pointLight.range = value; }
		}
	}
}
