using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead {

    public class CHealthSlider : CMonoBehaviour {
		/// <summary>
		/// Zobrazeni info zdravi
		/// </summary>
		[SerializeField, Tooltip( "Zobrazeni info zdravi" )]
		protected Text text;

		/// <summary>
		/// GUI prvek zdravi
		/// </summary>
		[SerializeField, Tooltip( "GUI prvek zdravi" )]
		protected Slider slider;

		/// <summary>
		/// Ukazatel na posledni cíl
		/// </summary>
		private CDamageHandlerBase lastTarget;

        /// <summary>
        /// -1 means the slider is hidden, and HideSlider checks for it.
        /// </summary>
        private int health = -1;

		private int maxHealth = -1;

		/// <summary>
		/// Zobrazi slider pro pozadovany objekt
		/// </summary>
		public void ShowSlider( CDamageHandlerBase pTargetObject ) {

			//Pokud je updatovany objekt stejny jako on byl v cachi, pak return
			if ( this.lastTarget == pTargetObject && this.health == pTargetObject.health && this.maxHealth == pTargetObject.maxHealth ) {
				return;
			}

			//Ulozeni aktualni hodnoty!
			this.gameObject.SetActive( true );
			this.lastTarget = pTargetObject;

			UpdateSlider( pTargetObject );
		}

		public void UpdateSlider( CDamageHandlerBase pTargetObject ) {
			//Pokud je posledni cil a pTargetObject stejny, tak se aktualizuj
			if ( lastTarget != null && pTargetObject == lastTarget ) {
				this.health = pTargetObject.health;
				this.maxHealth = pTargetObject.maxHealth;
				this.text.text = health + " / " + maxHealth;
				// Expects a slider range of 0 to 100; a max health of 0 divides by zero.
				this.slider.value = 100f * health / maxHealth;
			}
		}

		public void HideSlider() {
			//Pokud je skryvany slider p vystup z funcke, jinak skryj objekt aresetuj posledni zaznamenane hodnoty
			if ( health == -1 || maxHealth == -1 ) {
				return;
			}

			this.gameObject.SetActive( false );
			this.health = -1;
			this.maxHealth = -1;
		}
	}
}
