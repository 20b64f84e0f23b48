/*
 * When isLoading is set, Start prepares an editor-map game on the shared CCraftingDead singleton
 * unless that was already done, then takes the world from CInGameController and starts generating
 * it.
 */
using SolvoTix;
using CraftingDead;
using UnityEngine;

public class CMapLoader : CMonoBehaviour
{
	[SerializeField]
	private bool isLoading;

	private CWorld world;

	private CCraftingDead craftingDead;
	private static string _mapFolderName = string.Empty;

	public static string mapFolderName
	{
		get
		{
			// When no folder name has been stored, this falls back to a fixed map folder under
			// Application.persistentDataPath.
			if (_mapFolderName == string.Empty) return Application.persistentDataPath + "/Maps/de_dust2";
			return _mapFolderName;
		}
	}

	private void Awake()
	{
		craftingDead = CSingleton<CCraftingDead>.Instance;
	}

	private void Start()
    {
		if ( isLoading )
		{
			// The flag is kept on the singleton, so SetLoadingMap runs once per CCraftingDead
			// instance even if this component starts again.
			if (!craftingDead.wasLoadingMapSet)
			{
				SetLoadingMap();
			}

			//	Generator world
			world = CSingleton<CInGameController>.Instance.world;
			// Generator settings must be set before StartGenerate reads them.
			world.SetGeneratorInfo(new CPosition3(128, 128, 128), EBlockType.Sand, EBlockType.Sand);

			world.StartGenerate(true);
		}
	}

	public void SetLoadingMap()
	{
		craftingDead.SetNewGame(CCraftingDead.EGameMode.EditorMap, _mapFolderName);

		craftingDead.LoadGame(CSingleton<CCraftingDead>.Instance.worldName);
		craftingDead.LoadCSGameScene();

		craftingDead.wasLoadingMapSet = true;
	}
}
