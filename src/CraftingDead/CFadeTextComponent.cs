/*
 * Fades a UI Text in and out by tweening only its alpha with LeanTween, switching the GameObject
 * active around the fade. ShowFade sets alpha to 0 before activating and tweens it up to 1.
 * HideFade tweens down to 0 and deactivates through Hide only when that tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CFadeTextComponent : CMonoBehaviour
	{
		[SerializeField, Tooltip("Nastavi text, ktery se bude fadovat")]
		Text text;
		[SerializeField, Tooltip("Jak dlouho bude trvat fadovani")]
		float fadeDuration;

		public void Show()
		{
			SetTextAlpha( 1 );
			gameObject.SetActive( true );
		}

		public void ShowFade()
		{
			ShowFade( fadeDuration );
		}

		public void ShowFade( float pSeconds )
		{
			SetTextAlpha( 0 );
			gameObject.SetActive( true );
			// Only the alpha is tweened, so the text keeps its colour.
			LeanTween.textAlpha( text.rectTransform, 1, pSeconds );
		}


		public void HideFade()
		{
			HideFade( fadeDuration );
		}

		public void HideFade( float pSeconds )
		{
			LeanTween.textAlpha( text.rectTransform, 0, pSeconds )
				.onComplete = Hide;
		}

		public void Hide()
		{
			gameObject.SetActive( false );
		}

		void SetTextAlpha( float pAlpha )
		{
			// Color is a struct, so the copy is edited and written back as a whole.
			var textColor = text.color;
			textColor.a = pAlpha;
			text.color = textColor;
		}
	}
}
