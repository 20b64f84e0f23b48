using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CraftingDead;
using SolvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A lazy singleton as the game declares one (CCraftingDead, CTranslation): it counts its Init
	/// calls.
	/// </summary>
	[CSingletonAttribute(true)]
	public class CFrameworkTestLazySingleton : CSingleton<CFrameworkTestLazySingleton>
	{
		public int initCount;

		protected override void Init()
		{
			initCount++;
		}
	}

	/// <summary>
	/// A scene singleton as the game declares one (CInGameController, CMainGameController).
	/// </summary>
	public class CFrameworkTestSceneSingleton : CSingleton<CFrameworkTestSceneSingleton>
	{
	}

	/// <summary>
	/// The SolvoTix framework jobs the game relies on: the menu stack, the worker thread and its
	/// hand-off to the main thread, the prefs, the translations, the singletons and the log
	/// categories.
	/// </summary>
	[Collection("Engine")]
	public class FrameworkTests : IDisposable
	{
		public FrameworkTests()
		{
			Engine.Reset();
		}

		public void Dispose()
		{
			Engine.Reset();
		}

		/// <summary>
		/// Sets a serialized field as the scene file does.
		/// </summary>
		static void SetSerialized(object pTarget, string pField, object pValue)
		{
			pTarget.GetType().GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(pTarget, pValue);
		}

		static CAddMenuComponent MenuEntry(string pName, GameObject pMenu, bool pPause)
		{
			CAddMenuComponent entry = new GameObject(pName + "Entry").AddComponent<CAddMenuComponent>();
			SetSerialized(entry, "menuName", pName);
			SetSerialized(entry, "menu", pMenu);
			SetSerialized(entry, "pause", pPause);
			return entry;
		}

		/// <summary>
		/// The in-game flow: the HUD first, the pause menu over it, options over the pause menu,
		/// then back twice. Each menu that comes on top calls the pause action with the flag it was
		/// registered with; every shown menu sends its name to analytics; the HUD stays visible
		/// under a menu opened with false; with nothing open the actual menu is "".
		/// </summary>
		[Fact]
		public void MenuStackShowsClosesBackAndCallsThePauseActionWithTheMenusFlag()
		{
			GameObject hud = new GameObject("InGameMenu");
			GameObject pausa = new GameObject("PausaMenu");
			GameObject options = new GameObject("InGameOptionsMenu");
			pausa.SetActive(false);
			options.SetActive(false);
			CMenuManager manager = new GameObject("Menus").AddComponent<CMenuManager>();
			manager.AddMenu(MenuEntry("InGameMenu", hud, false));
			manager.AddMenu(MenuEntry("PausaMenu", pausa, true));
			manager.AddMenu(MenuEntry("InGameOptionsMenu", options, true));
			List<bool> pauses = new List<bool>();
			List<string> screens = new List<string>();
			manager.SetShowMenuAction(pauses.Add);
			manager.SetGoogleAnalytics(screens.Add);

			Assert.Equal("", manager.GetActualMenu());
			manager.ShowMenu("InGameMenu");
			manager.ShowMenu("PausaMenu", false);
			Assert.Equal("PausaMenu", manager.GetActualMenu());
			Assert.True(hud.activeSelf);
			Assert.True(pausa.activeSelf);

			manager.ShowMenu("InGameOptionsMenu");
			Assert.False(pausa.activeSelf);
			Assert.True(options.activeSelf);

			manager.CloseActualMenu();
			Assert.Equal("PausaMenu", manager.GetActualMenu());
			Assert.True(pausa.activeSelf);
			Assert.False(options.activeSelf);

			manager.CloseActualMenu();
			Assert.Equal("InGameMenu", manager.GetActualMenu());
			Assert.False(pausa.activeSelf);

			Assert.Equal(new[] { false, true, true, true, false }, pauses);
			Assert.Equal(new[] { "InGameMenu", "PausaMenu", "InGameOptionsMenu" }, screens);

			// Closing with true leaves the pause state to the caller (crafting and chest menus).
			manager.ShowMenu("PausaMenu", false);
			manager.CloseActualMenu(true);
			Assert.Equal(6, pauses.Count);

			manager.CloseActualMenu();
			Assert.Equal("", manager.GetActualMenu());
			Assert.False(hud.activeSelf);
			manager.CloseActualMenu();
			Assert.Equal("", manager.GetActualMenu());
		}

		/// <summary>
		/// Jobs queued with InvokeAsync run in queue order on one background thread; a callback
		/// queued with InvokeMain runs on the main thread in the next frame; destroying the
		/// controller lets the queued jobs finish before the thread stops.
		/// </summary>
		[Fact]
		public void ThreadControllerRunsJobsInOrderOnAWorkerAndHandsCallbacksToTheMainThread()
		{
			int mainThread = Thread.CurrentThread.ManagedThreadId;
			CThreadController controller = new GameObject("Threads").AddComponent<CThreadController>().StartAsyncThread();
			List<int> order = new List<int>();
			HashSet<int> jobThreads = new HashSet<int>();
			int callbackThread = -1;
			ManualResetEventSlim done = new ManualResetEventSlim();

			for (int i = 0; i < 5; i++)
			{
				controller.InvokeAsync(state =>
				{
					Thread.Sleep(5 - (int)state);
					lock (order)
					{
						order.Add((int)state);
						jobThreads.Add(Thread.CurrentThread.ManagedThreadId);
					}
				}, i);
			}
			controller.InvokeAsync(state =>
			{
				controller.InvokeMain(() => callbackThread = Thread.CurrentThread.ManagedThreadId);
				done.Set();
			}, null);

			Assert.True(done.Wait(5000));
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
			Assert.Single(jobThreads);
			Assert.DoesNotContain(mainThread, jobThreads);
			Assert.Equal(-1, callbackThread);

			Engine.Step();
			Assert.Equal(mainThread, callbackThread);

			bool lastJobRan = false;
			controller.InvokeAsync(state => Thread.Sleep(50), null);
			controller.InvokeAsync(state => lastJobRan = true, null);
			UnityEngine.Object.Destroy(controller.gameObject);
			Engine.Step();
			Assert.True(lastJobRan);
		}

		/// <summary>
		/// The English table shipped in Assets/Resources/Translations answers the keys the code
		/// asks for, including the name of every crafting product; an unknown key comes back as
		/// itself; a CTextTranslation label shows the text of the key it is given.
		/// </summary>
		[Fact]
		public void TranslationAnswersTheGamesKeysAndLabelsShowThem()
		{
			string oldDataPath = Application.dataPath;
			try
			{
				Application.dataPath = Path.Combine(RepositoryRoot(), "Assets");
				CTranslation translation = CSingleton<CTranslation>.Instance;
				translation.SetLanguage("en");

				Assert.Equal("Day", translation.GetText("DayController.Day"));
				Assert.Equal("Night", translation.GetText("DayController.Night"));
				Assert.Equal("Not enough resources", translation.GetText("Tooltip.NotEnoughResources"));
				Assert.Equal("No.Such.Key", translation.GetText("No.Such.Key"));
				foreach (SCraftingProduct product in CConfigCrafting.craftingCombosProducts.Values)
				{
					string key = "CrossMenu.CraftItem." + product.product.blockType;
					Assert.NotEqual(key, translation.GetText(key));
				}

				GameObject label = new GameObject("ItemName");
				Text text = label.AddComponent<Text>();
				CTextTranslation textTranslation = label.AddComponent<CTextTranslation>();
				textTranslation.key = "CrossMenu.CraftItem." + EBlockType.Torch;
				Assert.Equal("Torch", text.text);
			}
			finally
			{
				Application.dataPath = oldDataPath;
			}
		}

		static string RepositoryRoot()
		{
			DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
			while (!Directory.Exists(Path.Combine(folder.FullName, "Assets")))
				folder = folder.Parent;
			return folder.FullName;
		}

		/// <summary>
		/// A lazy singleton is made on first use with Init run once, survives a scene load, reads
		/// the same from a worker thread, and IsNull never creates it. A scene singleton is the
		/// object of the scene loaded last.
		/// </summary>
		[Fact]
		public void SingletonsAreCreatedOnceKeptAcrossScenesAndFollowTheLoadedScene()
		{
			Assert.True(CFrameworkTestLazySingleton.IsNull);
			Assert.True(CFrameworkTestLazySingleton.IsNull);

			CFrameworkTestLazySingleton lazy = CFrameworkTestLazySingleton.Instance;
			Assert.NotNull(lazy);
			Assert.False(CFrameworkTestLazySingleton.IsNull);
			Assert.Same(lazy, CSingleton<CFrameworkTestLazySingleton>.Instance);
			Assert.Same(lazy, Task.Run(() => CFrameworkTestLazySingleton.Instance).Result);
			Assert.Equal(1, lazy.initCount);

			List<CFrameworkTestSceneSingleton> built = new List<CFrameworkTestSceneSingleton>();
			SceneManager.RegisterScene("FrameworkTestsScene", () => built.Add(new GameObject("Controller").AddComponent<CFrameworkTestSceneSingleton>()));
			Assert.Null(CFrameworkTestSceneSingleton.Instance);

			SceneManager.LoadScene("FrameworkTestsScene");
			Engine.Step();
			Assert.Same(built[0], CFrameworkTestSceneSingleton.Instance);
			SceneManager.LoadScene("FrameworkTestsScene");
			Engine.Step();
			Assert.Equal(2, built.Count);
			Assert.True(built[0] == null);
			Assert.Same(built[1], CFrameworkTestSceneSingleton.Instance);

			Assert.Same(lazy, CFrameworkTestLazySingleton.Instance);
			Assert.Equal(1, lazy.initCount);

			Engine.Reset();
			Assert.True(CFrameworkTestLazySingleton.IsNull);
			Assert.True(CFrameworkTestSceneSingleton.IsNull);
			Assert.NotSame(lazy, CFrameworkTestLazySingleton.Instance);
			Assert.Equal(1, CFrameworkTestLazySingleton.Instance.initCount);
		}

		/// <summary>
		/// A category message is written only while its category is enabled, as CCraftingDead
		/// enables the ones listed in CConfigDebug.
		/// </summary>
		[Fact]
		public void DebugCategoriesAreWrittenOnlyWhileEnabled()
		{
			TextWriter oldOut = Console.Out;
			StringWriter log = new StringWriter();
			try
			{
				Console.SetOut(log);
				CDebug.Log("FrameworkTestsCategory", "before enabling");
				CDebug.SetEnableLogging("FrameworkTestsCategory", true);
				CDebug.Log("FrameworkTestsCategory", "while enabled");
				CDebug.Log("FrameworkTestsOther", "other category");
				CDebug.SetEnableLogging("FrameworkTestsCategory", false);
				CDebug.Log("FrameworkTestsCategory", "after disabling");
			}
			finally
			{
				Console.SetOut(oldOut);
			}

			string text = log.ToString();
			Assert.Contains("[FrameworkTestsCategory] while enabled", text);
			Assert.DoesNotContain("before enabling", text);
			Assert.DoesNotContain("other category", text);
			Assert.DoesNotContain("after disabling", text);
		}
	}
}
