/*
 * Eases a UI crosshair's RectTransform toward one of three preset square sizes. SetState picks the
 * target from the size settings, and each frame Update lerps the current size toward it instead of
 * snapping. Show and Hide toggle the GameObject; while it is hidden Update does not run, so
 * resizing pauses.
 */
namespace SolvoTix
{
	using UnityEngine;


	public class CCrosshairTristate : MonoBehaviour
	{
		[Space]
		[SerializeField] private RectTransform lines = null;

		[Header("INFO: ")]
		[SerializeField, Range(40.0f, 400.0f)] private float targetSize = 40.0f;
		
		/// <summary>
		/// Until SetState is called, the target stays at the serialized targetSize rather than
		/// mediumSize.
		/// </summary>
		[SerializeField, ReadOnly] private ECrosshairState state = ECrosshairState.Medium;

		[Header("SIZE SETTINGS: ")]
		[SerializeField, Range(40.0f, 400.0f)] private float smallSize = 50.0f;
		[SerializeField, Range(40.0f, 400.0f)] private float mediumSize = 80.0f;
		[SerializeField, Range(40.0f, 400.0f)] private float bigSize = 130.0f;
		
		[Space]
		[SerializeField, Range(1.0f, 40.0f)] private float resizeSpeed = 1.0f;

		private Vector2 tempCrosshairSize = Vector2.zero;
		/// <summary>
		/// Starts at zero, so the crosshair grows out from nothing over the first frames.
		/// </summary>
		private Vector2 currentSize = Vector2.zero;


		public enum ECrosshairState
		{
			Small,
			Medium,
			Big
		}


		private void Awake() => this.IsAssigned(lines);

		private void Update()
		{
			Resize();
		}


		public void SetState(ECrosshairState pState)
		{
			switch (pState)
			{
				case ECrosshairState.Small: targetSize = smallSize; break;

				case ECrosshairState.Medium: targetSize = mediumSize; break;
				
				case ECrosshairState.Big: targetSize = bigSize; break;
			}

			state = pState;
		}


		public void Show() => gameObject.SetActive(true);

		public void Hide() => gameObject.SetActive(false);


		private void Resize()
		{ 
			tempCrosshairSize.x = targetSize;
			tempCrosshairSize.y = targetSize;
			// With resizeSpeed 10 at 60 fps, t is about 0.167, so each frame closes a sixth of the
			// remaining gap. Lerp clamps t, so a t of 1 or more snaps straight to the target.
			currentSize = Vector2.Lerp(currentSize, tempCrosshairSize, resizeSpeed * Time.deltaTime);
			lines.sizeDelta = currentSize;
		}
	}
}
