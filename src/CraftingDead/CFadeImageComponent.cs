using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// Shows or hides an image, immediately or by tweening its alpha between 0 and 1 with
	/// LeanTween.
	/// </summary>
	public class CFadeImageComponent : CMonoBehaviour
	{
		[SerializeField, Tooltip("Povinne. Reference na image, ktery se bude fadeovat")]
		Image image;
		[SerializeField, Tooltip("Jak dlouho bude trvat")]
		float fadeDuration;

		private LTDescr hideTween;

		public void Show()
		{
			SetImageAlpha( 1 );
			gameObject.SetActive( true );
		}

		public void ShowFade()
		{
			ShowFade( fadeDuration );
		}

		public void ShowFade( float pSeconds )
		{
			// A hide still fading would otherwise deactivate the image after it is shown.
			if ( hideTween != null )
				hideTween.cancel();
			SetImageAlpha( 0 );
			gameObject.SetActive( true );
			// Only the alpha is tweened, so the image keeps its tint.
			LeanTween.alpha( image.rectTransform, 1, pSeconds );
		}

		public void HideFade()
		{
			HideFade( fadeDuration );
		}

		public void HideFade( float pSeconds )
		{
			// The object is deactivated only once the fade finishes.
			hideTween = LeanTween.alpha( image.rectTransform, 0, pSeconds );
			hideTween.onComplete = Hide;
		}

		public void Hide()
		{
			gameObject.SetActive( false );
		}

		void SetImageAlpha( float pAlpha )
		{
			var imageColor = image.color;
			imageColor.a = pAlpha;
			image.color = imageColor;
		}
	}
}
