using SolvoTix;
using UnityEngine;

namespace CraftingDead {

    [System.Serializable]
	public class CCompass : CMonoBehaviour {
		/// <summary>
		/// Povinná reference na ikonu postele
		/// </summary>
		[SerializeField, Tooltip( "Povinná reference na ikonu postele" )]
		private GameObject bedIcon;

		private Renderer rend;

		private float maxIconXPosition;

		private Vector3 playerPos;
		private Vector3 playerRot;
		private Vector3 bedPos;
		private Vector3 bedDirection;

		private bool bedIconVisible;

		/// <summary>
		/// Added to the player's yaw so the texture's north lines up with the world.
		/// </summary>
		private const float TextureOffset = 14f;

		private Transform playerTransform;

		#region MONOBEHAVIOUR

		private void Awake() {

			// overeni
			CAssert.IsAssigned( bedIcon );

			// nastaveni private prvku 
			rend = GetComponent<Renderer>();
			bedIconVisible = true;
			// Starting from true, the toggle turns the icon off and sets the flag from the icon's
			// actual state.
			ToggleBedIconVisibility();
			playerTransform = CInGameController.Instance.playerTransform;

			// dogenerovani prvku se kterymi je treba pridat pole vpravo v update
			maxIconXPosition =  transform.GetComponent<MeshRenderer>().bounds.extents.x;
		}

		private void Update() {
			ComputeCompassValues();
			ComputeBedIconValues();
		}

		#endregion MONOBEHAVIOUR

		/// <summary>
		/// Spocita hodnoty pro kompas a vola nastaveni
		/// </summary>
		private void ComputeCompassValues() {
			playerRot = playerTransform.rotation.eulerAngles;
			SetCompassOffset( playerRot.y );
		}

		/// <summary>
		/// Vypocita nutne hodnoty pro ukazatel postele a zavola nastaveni
		/// </summary>
		private void ComputeBedIconValues() {
			if ( CInGameController.Instance.world.bedPositions.Count > 0) {
				if ( !bedIconVisible ) {
					ToggleBedIconVisibility();
				}

				playerPos = playerTransform.position;

				// The world picks which bed the needle points to, given where the player is.
				bedPos = CInGameController.Instance.world.GetLastBedPosition( playerPos );

				// bedDirection pouzito pro Vector3.Angle i pro Vector3.Cross
				bedDirection = new Vector3( bedPos.x - playerPos.x, 0f, bedPos.z - playerPos.z );
				// Vector3.Angle gives 0 to 180 with no side, so the cross product below supplies
				// the sign.
				float playerBedAngle = Vector3.Angle( playerTransform.forward, bedDirection );

				// otoceni pokud je postel vlevo od hrace
				if ( Vector3.Cross( playerTransform.forward, bedDirection ).y < 0f ) {
					playerBedAngle = -playerBedAngle;
				}

				// nastaveni
				SetBedIconPosition( playerBedAngle );
			} else {
				if ( bedIconVisible ) {
					ToggleBedIconVisibility();
				}
			}
		}

		/// <summary>
		/// Prepina viditelnost ukazatele postele podle toho zda ji hrac vlastni
		/// </summary>
		private void ToggleBedIconVisibility() {
			// Toggles, and does not set, so it must only be called when the flag differs from the
			// wanted state.
			bedIcon.SetActive( !bedIcon.activeSelf );
			bedIconVisible = bedIcon.activeSelf;
		}

		/// <summary>
		/// Posune aktualni pixely textury kompasu kvuli novemu uhlu hrace
		/// </summary>
		private void SetCompassOffset( float playerAngle ) {
			// Yaw 90 gives (90 + 180 + 14) / 360 ≈ 0.79; the wrapping texture repeats each full
			// turn.
			float offset = ( playerAngle + 180f + TextureOffset ) / 360f;
			// Reading material makes Unity create a copy of the material for this renderer.
			rend.material.mainTextureOffset = new Vector2( offset, 0 ); // posunuti texturu na Y = posunuti pouze v ose X
		}

		/// <summary>
		/// Posune pozici na znacce postele ve spravnou pozici.
		/// </summary>
		/// <param name="anglePlayerBed">Uhel kamery hrace k posteli</param>
		private void SetBedIconPosition( float anglePlayerBed ) {
			bedIconVisible = true;

			// procento, kde x = v ose x, kdy maxIconXPosition = 100%
			float x = anglePlayerBed / 180f;

			// pridani stavu z minula
			Vector3 pos = bedIcon.transform.localPosition;

			// to same
			pos.x = maxIconXPosition * x;

			bedIcon.transform.localPosition = pos;
		}
	}
}
