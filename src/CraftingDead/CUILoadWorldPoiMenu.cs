/*
 * Builds a scrollable two-column list of load buttons, one for each saved map in map-editor mode
 * or each saved POI otherwise. OnEnable creates the buttons and grows the container to fit them.
 * OnDisable destroys them, so the list is rebuilt from storage each time the menu opens. The
 * scrollbar moves the container in proportion to its height.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	public class CUILoadWorldPoiMenu : CMonoBehaviour
	{
		[SerializeField, Tooltip("Povinne. Prefab tlacitka pro nahrani pozice/POI")]
		public GameObject loadButtonPrefab;
		[SerializeField, Tooltip("Povinne. Kam se budou prefaby tlacitek vkladat")]
		public RectTransform containerTransform;
		[SerializeField, Tooltip("Offset, o ktery se tlacitko posune na +-x ose")]
		public float buttonXPosition;
		[SerializeField, Tooltip("Odkud se zacnou tlacitka vkladat do prostoru")]
		public Vector2 startPosition;
		[SerializeField, Tooltip("Posuvnik")]
		public Scrollbar scrollBarGameObject;

		GameObject[] buttons;
		/// <summary>
		/// Scrolling is enabled only when there are more saved entries than this number.
		/// </summary>
		readonly int MAX_BUTTON_VISIBLE = 4;
		readonly int BUTTON_HEIGHT = 120;

		void OnEnable()
		{
			List<string> savedLocations;
			if (CCraftingDead.Instance.gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				savedLocations = CCraftingDead.Instance.storage.GetSavedMaps();
			}
			else
			{
				savedLocations = CCraftingDead.Instance.storage.GetSavedPOI();
			}

			var savedLocationsCount = savedLocations.Count;

			// With no saves, buttons stays null and OnDisable has nothing to destroy.
			if( savedLocationsCount > 0 )
			{
				buttons = new GameObject[savedLocationsCount];

				for( var i = 0; i < savedLocationsCount; i++ )
					CreateButton( savedLocations[i], i );
			}

			scrollBarGameObject.interactable = savedLocationsCount > MAX_BUTTON_VISIBLE;
		}

		void OnDisable()
		{
			if( buttons != null )
			{
				foreach( var button in buttons )
					Destroy( button );

				buttons = null;
			}
		}

		void CreateButton( string pPoiName, int pPoiIndex )
		{
			// Create button
			var buttonGameObject = Instantiate( loadButtonPrefab );
			buttonGameObject.name = "ButtonLoadWorldPoi_" + pPoiName;

			// Set parent
			buttonGameObject.transform.SetParent( containerTransform, false );

			// Set position
			var x = startPosition.x + (pPoiIndex%2 == 0 ? -buttonXPosition : buttonXPosition);
			// Even indices go in the left column and odd indices in the right, two per row. For
			// example, index 3 sits at startPosition.x + buttonXPosition, one row down at
			// startPosition.y - 120.
			var y = startPosition.y - (pPoiIndex/2)*BUTTON_HEIGHT;
			buttonGameObject.transform.localPosition = new Vector3( x, y );
		
			// Set name
			var button = buttonGameObject.GetComponent<CUILoadWorldPoiButton>();
			button.SetPoi( pPoiName );

			// Set container size
			var containerSizeDelta = containerTransform.sizeDelta;
			// Height grows by BUTTON_HEIGHT per row, as the buttons are spaced, recalculated for
			// every button, so the last button sets the final size.
			containerSizeDelta.y = (pPoiIndex/2 + 1)*BUTTON_HEIGHT + ((RectTransform)containerTransform.parent).rect.y - 30;
			containerTransform.sizeDelta = containerSizeDelta;

			// Add button to reference
			buttons[pPoiIndex] = buttonGameObject;
		}

		/// <summary>
		/// Moves the container by the scrollbar value times the container height; for example, a
		/// value of 0.5 with a height of 600 sets the anchored y to 300.
		/// </summary>
		public void ScrollBarValueChanged( float pValue )
		{
			var containerPosition = containerTransform.anchoredPosition;
			containerPosition.y = pValue * containerTransform.sizeDelta.y;
			containerTransform.anchoredPosition = containerPosition;
		}
	}
}
