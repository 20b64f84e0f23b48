using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CInfoPlayerManager : CMonoBehaviour {

		/// <summary>
		/// Povinne. Reference na ikonu srdce
		/// </summary>
		[SerializeField, Tooltip( "Povinne. Reference na ikonu srdce" )]
		private GameObject healthIcon;

		/// <summary>
		/// Povinne. Reference na ikonu zbroje
		/// </summary>
		[SerializeField, Tooltip( "Povinne. Reference na ikonu zbroje" )]
		private GameObject armorIcon;

		private Vector2 maxScaleVec;
		private Vector2 origScaleVec;

		/// <summary>
		/// Na jakou velikost se bude scalovat
		/// </summary>
		[SerializeField, Tooltip( "Na jakou velikost se bude scalovat" )]
		private float scaleFactor = 1.25f;

		/// <summary>
		/// Jak dlouho bude trvat scalovani
		/// </summary>
		[SerializeField, Tooltip( "Jak dlouho bude trvat scalovani" )]
		private float pulseTime = 3f;

		#region MONOBEHAVIOUR

		private void Awake() {
			// Scale on x and y only; LeanTween leaves z alone for a Vector2 goal.
			maxScaleVec = new Vector2 ( scaleFactor, scaleFactor );
			origScaleVec = new Vector2 ( 1f, 1f );
		}

		#endregion MONOBEHAVIOUR

		/// <summary>
		/// Pulsace srdce
		/// </summary>
		public void PulseHealth() {
			// Grows over pulseTime and then shrinks back over the same time, so one pulse takes
			// twice pulseTime, 6 seconds by default.
			LeanTween.scale( healthIcon, maxScaleVec, pulseTime ).setOnComplete( () => {
				LeanTween.scale( healthIcon, origScaleVec, pulseTime );
			} );
		}

		/// <summary>
		/// Pulsace zbroje
		/// </summary>
		public void PulseArmor() {
			LeanTween.scale( armorIcon, maxScaleVec, pulseTime ).setOnComplete( () => {
				LeanTween.scale( armorIcon, origScaleVec, pulseTime );
			} );
		}
	}
}
