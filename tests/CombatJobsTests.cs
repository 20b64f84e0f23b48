using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CraftingDead;
using Host;
using SolvoTix;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class CombatJobsTests
	{
		static StringBuilder log = new StringBuilder();

		[Fact]
		public void Explore()
		{
			Engine.Reset();
			string data = Path.Combine(Path.GetTempPath(), "cmb-test-" + Guid.NewGuid().ToString("N"));
			Commands.FrameSeconds = 0;
			try
			{
				Program.Start(data);
				UnityEngine.Random.InitState(7);
				Run("click ButtonOptions");
				Run("slide SliderRenderDistance 2");
				Run("click ButtonBack");
				Run("click ButtonCreateNewWorld");
				Run("type InputWorldName T");
				Run("toggle ToggleSurvival on");
				Run("click ButtonNewGame");
				Run("wait 60");
				Run("click ButtonOK");
				var game = CInGameController.Instance;
				var pp = game.playerTransform.position;
				var top = game.world.GetHighestBlock((int)pp.x, (int)pp.z + 6);
				log.Append("spawn zombie: " + game.npcManager.GenerateNPC(ENpcType.Zombie, new Vector3(pp.x, top + 1, pp.z + 6), false) + " top " + top + "\n");
				foreach (var z in game.npcManager.GetNpcsByType(ENpcType.Zombie, true)) z.SetLookingDirection(pp);
				Run("click Item4");
				Dump(game);
				for (int k = 0; k < 6; k++)
				{
					Run("touch 640 360");
					log.Append("arrows " + game.playerManager.GetAmountItem(EBlockType.Arrow) + "\n");
					for (int j = 0; j < 6; j++) {
						Run("wait 2");
						foreach (Transform a in GameObject.Find("Arrows").transform) if (a.gameObject.activeSelf) log.Append("   arrow " + a.name + " " + a.position + " parent " + a.parent.name + "\n");
					}
					Dump(game);
				}
				log.Append("meat " + game.playerManager.GetAmountItem(EBlockType.Meat) + "\n");
				Run("screen");
			}
			finally
			{
				File.WriteAllText("/tmp/cmb-explore.txt", log.ToString());
				Program.Quit();
				try { Directory.Delete(data, true); } catch (IOException) { }
			}
		}

		static void Dump(CInGameController game)
		{
			log.Append("t=" + Time.time + " player " + game.playerTransform.position + " hp " + game.playerManager.damageHandler.health + "\n");
			foreach (var npc in game.npcManager.GetNpcsByType<CNpcBase>(false))
				log.Append("  " + npc.name + " " + npc.typeOfNpc + " active " + npc.gameObject.activeSelf + " st " + npc.movingState + " pos " + npc.transform.position + " fwd " + npc.transform.forward + " hp " + (npc.damageHandler == null ? -1 : npc.damageHandler.health) + "\n");
		}

		static string Run(string command)
		{
			var output = new StringWriter();
			Commands.Run(command, output);
			log.Append("> " + command + "\n" + output);
			return output.ToString();
		}
	}
}
