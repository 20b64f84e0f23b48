/*
 * Holds the player's in-game state: health and armor through a CDamageEnemyHandler, inventory and
 * bottom-bar contents, the held block and its placement rotation. Awake caches the shared
 * controllers from CInGameController. Init (new game or respawn) or Load (saved game) must then
 * create the damage handler; until that happens dead reads true and alive reads false. Damage goes
 * from GetDamage to the handler to OnGetDamage, which updates the HUD and, on death, hides the
 * hand, stops the live coroutines and notifies the controller. Save writes the same state back
 * into one reused CSerializedPlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SolvoTix;

namespace CraftingDead
{
	using UObject = UnityEngine.Object;
	
	public class CPlayerManager : CMonoBehaviour, IDamageable
	{
		[SerializeField] private CInHandChunk handChunk;
		[SerializeField] private Text healthText;
		[SerializeField] private Text armorText;
		[SerializeField] private CPainHUD painHud;
		[SerializeField] private CFilterController hudFilterController;
		[Tooltip("")] public CAdHealthController healthAdButtonController;
		/// <summary>
		/// Host for coroutines that must end when the player dies; OnPlayerDead deactivates its
		/// GameObject and Init activates it again.
		/// </summary>
		[SerializeField] public CLiveCoroutines liveCoroutines;

		CDFpsController fpsController;
		CHandPicker handPicker;
		CBottomBarManager bottomBar;
		CInventoryManager inventory;
		CWorld world;
		CUIItemPickedManager uiItemPickedManager;
		CSerializedPlayer serializedPlayer;
		Vector3 halfHeightVec;
		/// <summary>
		/// Current step of the 12-step placement rotation cycle, starting at Mode01 as the enum
		/// default.
		/// </summary>
		ERotationMode actualMode;

		/// <summary>
		/// Damage dealt back to a spike block each time it hurts the player; Awake sets its source
		/// to this player.
		/// </summary>
		DamageInfo spikesDamageInfo = new DamageInfo( 1, EWeaponType.Hammer );

		/// <summary>
		/// Set false for a cooldown after spike damage. After Awake, only TryToGetDamage changes
		/// it, and callers are the ones that read it.
		/// </summary>
		public bool canGetDamage { get; private set; }

		public EDirection frontSide = EDirection.Front;
		public ERotation rotationX;
		public ERotation rotationZ;

		/// <summary>
		/// A missing damage handler, before Init or Load, counts as dead.
		/// </summary>
		public bool dead
		{
			get { return damageHandler == null || damageHandler.dead; }
		}

		public bool alive
		{
			get { return damageHandler != null && damageHandler.alive; }
		}

		/// <summary>
		/// Position of the player's feet: the transform position minus the half-height offset set
		/// in Awake.
		/// </summary>
		public Vector3 bottomPosition
		{
			get { return transform.position - halfHeightVec; }
		}

		public CDamageEnemyHandler damageHandler { get; private set; }

		private enum ERotationMode
		{
			Mode01,
			Mode02,
			Mode03,
			Mode04,
			Mode05,
			Mode06,
			Mode07,
			Mode08,
			Mode09,
			Mode10,
			Mode11,
			Mode12,
		}

		void Awake()
		{
			CAssert.AutoCheck(this);
			
			var inGameController = CInGameController.Instance;
			
			if (CConfigDebug.Instance.flyMode)
				inGameController.firstPersonController.TurnFlyMode( true );

			fpsController = GetComponent<CDFpsController>();
			uiItemPickedManager = inGameController.uItemPickedManager;
			handPicker = inGameController.handPicker;
			bottomBar = inGameController.bottomBar;
			inventory = inGameController.crossMenu.inventoryManager;
			canGetDamage = true;

			halfHeightVec = new Vector3( 0, 0.938415527f/* player height*/, 0 );
			world = inGameController.world;
			spikesDamageInfo.source = new DamageSource(transform, this);

			// This single instance is filled and returned by every Save call.
			serializedPlayer = new CSerializedPlayer()
				.Init();

			// Freezing rotation stops physics from turning the player's body.
			var body = GetComponent<Rigidbody>();
			if (body)
				body.freezeRotation = true;
		}

		/// <summary>
		/// Resets health and armor to the configured start values. A respawn only stops the death
		/// screen effect and reloads the selected bottom-bar item, so the inventory is kept.
		/// Otherwise the inventory and bottom bar are filled from the config class of the current
		/// game mode, and a mode with no case leaves them untouched.
		/// </summary>
		public void Init( bool pRespawned = false )
		{
			InitHealth( CConfigGame.Player.C_START_HEALTH, CConfigGame.Player.C_START_ARMOR );

			healthAdButtonController.Init();

			// Restarts the host for death-bound coroutines, which OnPlayerDead deactivates.
			liveCoroutines.gameObject.SetActive( true );

			if (pRespawned)
			{
				painHud.DeadStop();
				bottomBar.ReloadSelectedGuiItem();
			}
			else
			{
				switch ( CInGameController.Instance.gameMode )
				{
					case CCraftingDead.EGameMode.SurvivalMode:
					{
						var config = new CConfigGame.Player.SurvivalMode();

						inventory.Init( config.inventoryItems );
						bottomBar.Init( config.backpackItems );
						break;
					}
					case CCraftingDead.EGameMode.CreativeMode:
					{
						var config = new CConfigGame.Player.CreativeMode();
						inventory.Init( config.inventoryItems );
						bottomBar.Init( config.backpackItems );
						break;
					}
					case CCraftingDead.EGameMode.EditorPoi:
					{
						var config = new CConfigGame.Player.EditorPoi();
						inventory.Init( config.inventoryItems );
						bottomBar.Init( config.backpackItems );
						break;
					}
					case CCraftingDead.EGameMode.EditorMap:
					{
						var config = new CConfigGame.Player.EditorMap();
						inventory.Init( config.inventoryItems );
						bottomBar.Init( config.backpackItems );
						break;
					}
				}
			}
		}

		/// <summary>
		/// The below-y-0 check runs only while alive, so it does nothing before Init or after
		/// death.
		/// </summary>
		void Update()
		{
			if( alive )
			{
				if( transform.position.y < 0 )
					OnPlayerUnderWorld();
			}
		}

		/// <summary>
		/// OnGUI can run several times per frame, once per GUI event, so these HUD updates may
		/// repeat within one frame.
		/// </summary>
		void OnGUI()
		{
			if( alive )
			{
				painHud.UpdatePainFlash();
				painHud.UpdateInflictorArrows();
			}
			else
			{
				painHud.UpdateDeathTexture();
			}
		}

		void OnPlayerUnderWorld()
		{
			CDebug.LogWarning( "Player is under world, fixing his position" );
			// The cast to int truncates toward zero, so x = -3.7 samples column -3, while
			// OnWorldGenerated rounds the same value to -4.
			Vector3 pos = transform.position;
			// 0.5f cause of delta between noise and default
			pos.y = world.GetHighestBlock( (int)pos.x, (int)pos.z ) + 0.5f; 
			transform.position = pos;
		}

		/// <summary>
		/// Replaces the damage handler outright and drops any previous health state. Every mode
		/// except survival creates it with the infinite flag set, and the HUD texts are refreshed
		/// from the new values.
		/// </summary>
		public void InitHealth( short pHealth, short pArmor )
		{
			bool infinite = !(CInGameController.Instance.gameMode == CCraftingDead.EGameMode.SurvivalMode);
			damageHandler = new CDamageEnemyHandler( pHealth, 100, pArmor, infinite );
			UpdateHealthGUI();
			UpdateArmorGUI();
		}

		public void SetAxis( EDirection pFrontSide, ERotation pRotationX, ERotation pRotationZ )
		{
			frontSide = pFrontSide;
			rotationX = pRotationX;
			rotationZ = pRotationZ;
		}

		/// <summary>
		/// Moves the placement rotation one mode forward or back, wrapping from 12 to 1 and from 1
		/// to 12. It then applies the new mode to this player and the hand picker and rebuilds the
		/// hand mesh. If the held block has a GameObject model, it returns first and the mode does
		/// not change.
		/// </summary>
		public void SwitchAxisMode( bool isForward )
		{
			var type = handPicker.getHandedBlock;
			if (CConfigBlocks.HasBlockGameobjectModel( type ))
				return;
			
			switch( actualMode )
			{
				case ERotationMode.Mode01:
				{
					actualMode = isForward ? ERotationMode.Mode02 : ERotationMode.Mode12;
					break;
				}
				case ERotationMode.Mode02:
				{
					actualMode = isForward ? ERotationMode.Mode03 : ERotationMode.Mode01;
					break;
				}
				case ERotationMode.Mode03:
				{
					actualMode = isForward ? ERotationMode.Mode04 : ERotationMode.Mode02;
					break;
				}
				case ERotationMode.Mode04:
				{
					actualMode = isForward ? ERotationMode.Mode05 : ERotationMode.Mode03;
					break;
				}
				case ERotationMode.Mode05:
				{
					actualMode = isForward ? ERotationMode.Mode06 : ERotationMode.Mode04;
					break;
				}
				case ERotationMode.Mode06:
				{
					actualMode = isForward ? ERotationMode.Mode07 : ERotationMode.Mode05;
					break;
				}
				case ERotationMode.Mode07:
				{
					actualMode = isForward ? ERotationMode.Mode08 : ERotationMode.Mode06;
					break;
				}
				case ERotationMode.Mode08:
				{
					actualMode = isForward ? ERotationMode.Mode09 : ERotationMode.Mode07;
					break;
				}
				case ERotationMode.Mode09:
				{
					actualMode = isForward ? ERotationMode.Mode10 : ERotationMode.Mode08;
					break;
				}
				case ERotationMode.Mode10:
				{
					actualMode = isForward ? ERotationMode.Mode11 : ERotationMode.Mode09;
					break;
				}
				case ERotationMode.Mode11:
				{
					actualMode = isForward ? ERotationMode.Mode12 : ERotationMode.Mode10;
					break;
				}
				case ERotationMode.Mode12:
				{
					actualMode = isForward ? ERotationMode.Mode01 : ERotationMode.Mode11;
					break;
				}
			}

			// Modes 1–4 face Front with X at 0, 90, 180 and 270, modes 5–8 face Left the same way,
			// and modes 9–12 face Up with paired X and Z turns. Example: going forward from Mode04
			// gives Mode05, so Front R270 becomes Left R0.
			switch( actualMode )
			{
				case ERotationMode.Mode01:
				{
					// 1.
					SetAxis( EDirection.Front, ERotation.R0, ERotation.R0 );
					handPicker.SetDirection( EDirection.Front, ERotation.R0, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode02:
				{
					// 2.
					SetAxis( EDirection.Front, ERotation.R90, ERotation.R0 );
					handPicker.SetDirection( EDirection.Front, ERotation.R90, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode03:
				{
					// 3.
					SetAxis( EDirection.Front, ERotation.R180, ERotation.R0 );
					handPicker.SetDirection( EDirection.Front, ERotation.R180, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode04:
				{
					// 4.
					SetAxis( EDirection.Front, ERotation.R270, ERotation.R0 );
					handPicker.SetDirection( EDirection.Front, ERotation.R270, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode05:
				{
					// 5.
					SetAxis( EDirection.Left, ERotation.R0, ERotation.R0 );
					handPicker.SetDirection( EDirection.Left, ERotation.R0, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode06:
				{
					// 6.
					SetAxis( EDirection.Left, ERotation.R90, ERotation.R0 );
					handPicker.SetDirection( EDirection.Left, ERotation.R90, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode07:
				{
					// 7.
					SetAxis( EDirection.Left, ERotation.R180, ERotation.R0 );
					handPicker.SetDirection( EDirection.Left, ERotation.R180, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode08:
				{
					// 8.
					SetAxis( EDirection.Left, ERotation.R270, ERotation.R0 );
					handPicker.SetDirection( EDirection.Left, ERotation.R270, ERotation.R0 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode09:
				{
					// 9.
					SetAxis( EDirection.Up, ERotation.R0, ERotation.R270 );
					handPicker.SetDirection( EDirection.Up, ERotation.R0, ERotation.R270 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode10:
				{
					// 10.
					SetAxis( EDirection.Up, ERotation.R0, ERotation.R90 );
					handPicker.SetDirection( EDirection.Up, ERotation.R0, ERotation.R90 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode11:
				{
					// 11.
					SetAxis( EDirection.Up, ERotation.R180, ERotation.R90 );
					handPicker.SetDirection( EDirection.Up, ERotation.R180, ERotation.R90 );
					handChunk.UpdateMesh();
					break;
				}
				case ERotationMode.Mode12:
				{
					// 12.
					SetAxis( EDirection.Up, ERotation.R180, ERotation.R270 );
					handPicker.SetDirection( EDirection.Up, ERotation.R180, ERotation.R270 );
					handChunk.UpdateMesh();
					break;
				}
			}
		}

		/// <summary>
		/// Restores the transform, camera rotation, health, armor and items from saved data. The
		/// inventory keys and values are parallel lists paired by index, so the values list must be
		/// at least as long as the keys list. A repeated key makes Dictionary.Add throw.
		/// </summary>
		public void Load( CSerializedPlayer pPlayerData )
		{
			transform.position = pPlayerData.position;
			transform.rotation = pPlayerData.rotation;
			handPicker.transform.rotation = pPlayerData.cameraRotation;

			InitHealth( pPlayerData.health, pPlayerData.armor );

			healthAdButtonController.Init();

			var dictionary = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());

			for (var i = 0; i < pPlayerData.inventoryItemsKeys.Count; i++)
				dictionary.Add(pPlayerData.inventoryItemsKeys[i], pPlayerData.inventoryItemsValues[i]);

			inventory.Init( dictionary );
			bottomBar.Init( pPlayerData.bottomBarItems, pPlayerData.bottomBarItemSelected );
		}

		/// <summary>
		/// True when the cell and the cell above it are both empty, which gives room for a
		/// two-block-tall player.
		/// </summary>
		public bool HasSpace( CPosition3 pPosition3 )
		{
			return world.GetBlock( pPosition3 ) == null && world.GetBlock( pPosition3 + CPosition3.up ) == null;
		}

		/// <summary>
		/// Fills and returns the shared serializedPlayer instead of a new object, so a caller still
		/// holding an earlier result sees it change. Without a damage handler, health and armor are
		/// saved as 0.
		/// </summary>
		public CSerializedPlayer Save()
		{
			var data = serializedPlayer;
			data.position = transform.position;
			data.rotation = transform.rotation;
			data.cameraRotation = handPicker.transform.rotation;
			data.health = damageHandler == null ? (short)0 : damageHandler.health;
			data.armor = damageHandler == null ? (short)0 : damageHandler.armor;

			// Clearing both lists first keeps keys and values paired by index, as Load expects.
			data.inventoryItemsKeys.Clear();
			data.inventoryItemsValues.Clear();

			foreach (var pair in inventory.itemsAll)
			{
				data.inventoryItemsKeys.Add( pair.Key );
				data.inventoryItemsValues.Add( pair.Value );
			}

			// Copies slot by slot into the existing array, which must be at least as long as
			// BackpackItems.
			for (var i = 0; i < bottomBar.BackpackItems.Length; i++)
				data.bottomBarItems[i] = bottomBar.BackpackItems[i];

			data.bottomBarItemSelected = bottomBar.SelectedIndex;
			
			return data;
		}

		/// <summary>
		/// Restores start health, resets filters, clears the held block and shows the hand chunk
		/// that OnPlayerDead hid, then notifies the controller.
		/// </summary>
		public void Respawn()
		{
			InitHealth( CConfigGame.Player.C_START_HEALTH, CConfigGame.Player.C_START_ARMOR );
			hudFilterController.Reset();

			handChunk.RemoveBlock();
			handPicker.SetHand( null );
			handChunk.gameObject.SetActive( true );
			healthAdButtonController.HideButton();

			CInGameController.Instance.OnRespawned();
		}

		public void OnWorldGenerated( bool pNewTerrainGenerated )
		{
			// For new terrain, the player is placed one block above the highest block of the
			// rounded column; for example, x = 10.6 samples column 11.
			if( pNewTerrainGenerated )
			{
				// place player on surface
				Vector3 pos = transform.position;
				pos.y = world.GetHighestBlock(
					Mathf.RoundToInt( pos.x ),
					Mathf.RoundToInt( pos.z ) ) + 1; // 1 for block height

				transform.position = pos;
			}

			// Gravity is switched on only once the world exists; Freeze switches it off again.
			fpsController.ActivateGravity();
			CheckHeartButton();
		}

		public void Freeze()
		{
			fpsController.DeactivateGravity();
		}

		public void AddItem( EBlockType pType, int pAmount = 1, bool pShowGUI = true )
		{
			if (pShowGUI) 
				uiItemPickedManager.PickedItem( pType, pAmount );

			inventory.AddItem( pType, pAmount );
		}

		public void RemoveItem( EBlockType pType, int pAmount = 1 )
		{
			inventory.RemoveItem( pType, pAmount );
		}

		public int GetAmountItem( EBlockType pType )
		{
			return inventory.GetItemAmount( pType );
		}

		/// <summary>
		/// Returns true when the player is dead afterward. If the player is already dead or the
		/// debug immortality flag is set, no damage is applied and it returns true.
		/// </summary>
		public bool GetDamage( int pRawDamage )
		{
			if (damageHandler.dead || CConfigDebug.Instance.immortality)
				return true; // true = dead

			damageHandler.Damage( pRawDamage );
			return OnGetDamage( pRawDamage, this.transform );
		}

		/// <summary>
		/// Works like the raw-damage overload, but the HUD hit direction comes from the damage
		/// source's transform.
		/// </summary>
		public bool GetDamage( DamageInfo pDamageInfo )
		{
			if (damageHandler.dead || CConfigDebug.Instance.immortality)
				return true; // true = dead
			
			damageHandler.Damage( pDamageInfo );
			return OnGetDamage( pDamageInfo.damage, pDamageInfo.source.source );
		}

		void CheckHeartButton()
		{
			healthAdButtonController.ShowButton();
		}

		/// <summary>
		/// Shared follow-up for both GetDamage overloads. It shows the health ad button, flashes
		/// and shakes by the damage amount and refreshes the health text. If the handler now
		/// reports dead, it runs the death sequence.
		/// </summary>
		bool OnGetDamage( int pDamage, Transform pSource = null )
		{
			// Check ad button for health
			CheckHeartButton();

			// Paint flash
			painHud.HUDDamageFlash( pDamage, pSource );

			// Shake camera
			painHud.ShakeWithHead( pDamage );

			// Update GUI
			UpdateHealthGUI();

			if( damageHandler.dead )
			{
				OnPlayerDead();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Deactivating liveCoroutines stops every coroutine started through it, because Unity
		/// halts coroutines on an inactive GameObject.
		/// </summary>
		void OnPlayerDead()
		{
			CDebug.Log( "Player died" );
			handChunk.gameObject.SetActive( false );
			liveCoroutines.gameObject.SetActive( false );
			painHud.DeadStart();

			CInGameController.Instance.OnPlayerDead();
		}

		public void LoseArmor( int pDamage )
		{
			damageHandler.LoseArmor( pDamage );
			UpdateArmorGUI();
		}

		public void GainHealth( int pValue )
		{
			damageHandler.GainHealth( pValue );
			UpdateHealthGUI();
		}

		public void GainArmor( int pValue )
		{
			damageHandler.GainArmor( pValue );
			UpdateArmorGUI();
		}

		void UpdateHealthGUI()
		{
			healthText.text = damageHandler.health.ToString();
		}

		void UpdateArmorGUI()
		{
			armorText.text = damageHandler.armor.ToString();
		}

		/// <summary>
		/// Looks up the block data once and passes it to both the hand mesh and the hand picker so
		/// the two stay matched.
		/// </summary>
		public void SelectItem( EBlockType pType )
		{
			var blockData = CConfigBlocks.GetBlockData(pType);
			handChunk.SetBlock( blockData );
			handPicker.SetHand( blockData );
		}

		/// <summary>
		/// Coroutines that must outlive death run on this component; all others run on
		/// liveCoroutines and end when the player dies.
		/// </summary>
		public Coroutine StartCoroutine( System.Collections.IEnumerator pEnumerator, bool pContinueOnPlayerDeath )
		{
			if( pContinueOnPlayerDeath )
				return StartCoroutine( pEnumerator );

			return liveCoroutines.StartCoroutine( pEnumerator );
		}

		/// <summary>
		/// Only spike blocks react. The player takes the spike's weapon damage, the block takes 1
		/// hammer damage back, and canGetDamage stays false until the timer set with 1.0 restores
		/// it. Returns whether the block was spikes.
		/// </summary>
		public bool TryToGetDamage( CBlock pBlock )
		{
			if( pBlock != null && pBlock.isSpikes )
			{
				GetDamage( pBlock.weaponInfo.CreateDamageInfo() );

				// spikes damage
				pBlock.GetDamage( spikesDamageInfo );

				canGetDamage = false;
				this.Timer( () => canGetDamage = true, 1.0f, true );
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Searches a cube of offsets i, j and k, each running from -pRange to pRange - 1, and
		/// stops at the first match. For example, pRange 2 checks 4 × 4 × 4 = 64 cells. A pRange of
		/// 0 or less checks nothing and returns false.
		/// </summary>
		public bool IsBlockTypeNear( EBlockType pBlockType, int pRange )
		{
			// Get local position cause we are child of world
			var position = (CPosition3)transform.localPosition;

			for (var i = -pRange; i < pRange; i++)
				for (var j = -pRange; j < pRange; j++)
					for (var k = -pRange; k < pRange; k++)
					{
						var block = world.GetBlock( position - new CPosition3( i, j, k ) );
						if( block != null && block.type == pBlockType )
						{
							return true;
						}
					}

			return false;
		}
	}
}
