/*
 * Builds, on first use, the placeholder prefabs the game's scripts expect to find, and caches each
 * in a static field so later reads return the same object. Register walks every EBlockType and
 * gives a model prefab to each weapon, each spike and a fixed set of placeables, plus six fence
 * shapes. Each model is registered under "Prefabs/<name>" unless Resources.Load already finds one
 * there. The NPC prefabs are built together into one array by Npc, which derives collider sizes
 * and stats from a block size and a Kind. The UI prefabs share ButtonPrefab's base, then get a
 * game component wired to child texts and images and hooked to the Button's click.
 */
using System;
using CraftingDead;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The project's assets the scenes reference: blank placeholder prefabs (made once; assets
    /// survive scene loads) with the components the code reads, and the block models registered for
    /// Resources.Load("Prefabs/&lt;name&gt;").</summary>
    public static class Assets
    {
        /// <summary>
        /// Each field stays null until its property is first read, and is never reset afterwards.
        /// </summary>
        static GameObject chunk, torchLight, arrow, loadGameButton, savePoiButton, loadPoiButton, inventoryItem, craftItem;
        static GameObject[] npcs;
        /// <summary>
        /// Makes Register run its body once; every later call returns at once.
        /// </summary>
        static bool registered;

        /// <summary>Block models CConfigBlocks loads: weapons, spikes, torch, chest, bed, doors and the six fence shapes.</summary>
        public static void Register()
        {
            if (registered) return;
            registered = true;
            foreach (EBlockType type in Enum.GetValues(typeof(EBlockType)))
            {
                // A type gets a model if it is in the Weapon category or is spikes; the switch
                // below adds the torch, chest, bed and the four doors. Every other type gets no
                // prefab.
                bool model = CConfigBlocks.GetBlockCategory(type) == EBlockCategory.Weapon || CConfigBlocks.IsBlockSpikes(type);
                switch (type)
                {
                    case EBlockType.Torch:
                    case EBlockType.Chest:
                    case EBlockType.Bed:
                    case EBlockType.Door01:
                    case EBlockType.Door02:
                    case EBlockType.DoorGold:
                    case EBlockType.DoorDia:
                        model = true;
                        break;
                }
                // Only the four door types pass true, so only they get CGameObjectDoor and a
                // pivot.
                if (model) BlockModel(type.ToString(), type == EBlockType.Door01 || type == EBlockType.Door02 || type == EBlockType.DoorGold || type == EBlockType.DoorDia);
            }
            // Fence shapes are not EBlockType values, so they are named here; "TwoSides90" yields
            // "Fence01_TwoSides90".
            foreach (var shape in new[] { "NoSide", "OneSide", "TwoSides", "ThreeSides", "FourSides", "TwoSides90" })
                BlockModel("Fence01_" + shape, false);

        }

        /// <summary>A model prefab: its mesh (a unit cube) on a MeshFilter the model component points at.</summary>
        static void BlockModel(string name, bool door)
        {
            string path = "Prefabs/" + name;
            // A prefab that already loads from this path is kept, and no second model is built
            // over it.
            if (Resources.Load<GameObject>(path) != null) return;
            var prefab = Kit.Prefab(name);
            var filter = prefab.AddComponent<MeshFilter>();
            filter.sharedMesh = Art.Cube;
            prefab.AddComponent<MeshRenderer>().sharedMaterial = Art.Material();
            // The names given to Kit.Set are plain strings, so the compiler does not tie
            // "meshFilter" or "_pivot" to the component's members.
            var model = door ? prefab.AddComponent<CGameObjectDoor>() : prefab.AddComponent<CGameObjectComponent>();
            Kit.Set(model, "meshFilter", filter);
            if (door) Kit.Set(model, "_pivot", new Vector3(-0.5f, 0, 0.5f));
            // Registers under the same path that Resources.Load checks at the top of this method,
            // so a repeated name returns early.
            Resources.Register(path, prefab);
        }

        /// <summary>The world's chunk: CChunk with its mesh children and colliders, on the Chunk layer.</summary>
        public static GameObject Chunk
        {
            get
            {
                if (chunk != null) return chunk;
                // The chunk's components and children are added by Scenes.ChunkPrefab, not here.
                chunk = Kit.Prefab("Chunk");
                Scenes.ChunkPrefab(chunk);
                return chunk;
            }
        }

        /// <summary>The pooled torch light.</summary>
        public static GameObject TorchLight
        {
            get
            {
                if (torchLight != null) return torchLight;
                torchLight = Kit.Prefab("TorchLight");
                var light = torchLight.AddComponent<Light>();
                light.range = 15;
                light.intensity = 2;
                // The pool is keyed by EBlockType.Torch with a size of 8.
                Kit.Set(torchLight.AddComponent<CObjectsPoolId>(), "poolId", EBlockType.Torch, "poolSize", 8);
                torchLight.AddComponent<CTorchLight>();
                return torchLight;
            }
        }

        /// <summary>The arrow the bow (and skeletons) shoot.</summary>
        public static GameObject Arrow
        {
            get
            {
                if (arrow != null) return arrow;
                arrow = Kit.Prefab("Arrow");
                var col = arrow.AddComponent<BoxCollider>();
                // A long, thin box whose length (0.6) runs along local z, with 0.05 on each other
                // side.
                col.size = new Vector3(0.05f, 0.05f, 0.6f);
                var body = arrow.AddComponent<Rigidbody>();
                arrow.AddComponent<MeshFilter>().sharedMesh = Art.Cube;
                arrow.AddComponent<MeshRenderer>();
                var component = arrow.AddComponent<CGameObjectArrow>();
                // The arrow component's collider and body are assigned directly, not through
                // Kit.Set.
                component.col = col;
                component.body = body;
                return arrow;
            }
        }

        // ---------------------------------------------------------------- NPCs

        /// <summary>One pooled prefab per NPC type.</summary>
        public static GameObject[] Npcs
        {
            get
            {
                if (npcs != null) return npcs;
                // Sizes are in CPosition3 units as x, y, z; the spider, at (2, 1, 2), is the only
                // type wider than 1.
                npcs = new[]
                {
                    Npc(ENpcType.Zombie, Kind.Enemy, EMovingType.TwoLegs, new CPosition3(1, 2, 1)),
                    Npc(ENpcType.ZombieFatBoy, Kind.Enemy, EMovingType.TwoLegs, new CPosition3(1, 2, 1)),
                    Npc(ENpcType.ZombieBasicPro, Kind.Enemy, EMovingType.TwoLegs, new CPosition3(1, 2, 1)),
                    Npc(ENpcType.ZombieBee, Kind.Enemy, EMovingType.Flying, new CPosition3(1, 1, 1)),
                    Npc(ENpcType.ZombieSpider, Kind.Spider, EMovingType.FourLegs, new CPosition3(2, 1, 2)),
                    Npc(ENpcType.FingerDog, Kind.Enemy, EMovingType.FourLegs, new CPosition3(1, 1, 2)),
                    Npc(ENpcType.Skeleton, Kind.Shooter, EMovingType.TwoLegs, new CPosition3(1, 2, 1)),
                    Npc(ENpcType.Sheep, Kind.Grazer, EMovingType.FourLegs, new CPosition3(1, 1, 2)),
                    Npc(ENpcType.Horse, Kind.Grazer, EMovingType.FourLegs, new CPosition3(1, 2, 2)),
                    Npc(ENpcType.Cow, Kind.Grazer, EMovingType.FourLegs, new CPosition3(1, 1, 2)),
                    Npc(ENpcType.Chicken, Kind.Friendly, EMovingType.TwoLegs, new CPosition3(1, 1, 1)),
                };
                return npcs;
            }
        }

        /// <summary>
        /// Chooses the behaviour component, whether enemy stats apply, the attack event name and
        /// the rewards.
        /// </summary>
        enum Kind { Enemy, Shooter, Spider, Friendly, Grazer }

        /// <summary>An NPC: pool id, behaviour by kind, Rigidbody, Animator (the attack clip sends
        /// OnAttackAnimation, or Shoot for the ranged one), main BoxCollider, a body and a head hit
        /// collider (CNpcCollider, ShootCollider layer), a MeshRenderer; tag NPC, layer NPC.</summary>
        static GameObject Npc(ENpcType type, Kind kind, EMovingType moving, CPosition3 size)
        {
            var g = Kit.Prefab(type.ToString());
            g.tag = "NPC";
            g.layer = Layer.NPC;
            // A zombie of size (1, 2, 1) gets height 1.8, width 0.6 and length 0.6, so its main
            // box is centred at y 0.9 and spans 0 to 1.8.
            var height = size.y * 0.9f;
            var width = size.x * 0.6f;
            var length = size.z * 0.6f;
            // Three pooled instances per NPC type.
            Kit.Set(g.AddComponent<CNpcPoolId>(), "poolId", type, "poolSize", 3);
            g.AddComponent<Rigidbody>();
            var animator = g.AddComponent<Animator>();
            // Shooters send "Shoot" from the "Attack" clip, and every other kind sends
            // "OnAttackAnimation".
            animator.AddTriggerEvent("Attack", kind == Kind.Shooter ? "Shoot" : "OnAttackAnimation", 0.5f, 1f);
            var main = g.AddComponent<BoxCollider>();
            main.center = new Vector3(0, height / 2, 0);
            main.size = new Vector3(width, height, length);
            g.AddComponent<MeshFilter>().sharedMesh = Art.Cube;
            var renderer = g.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Art.Material();
            // The body box spans 0 to 0.8 of the height and the head box 0.8 to 1.0, so they meet
            // without overlapping. The head is shifted forward by a quarter length, so it covers
            // only the front half. For a zombie the body reaches 1.44 and the head runs from 1.44
            // to 1.8.
            HitCollider("Body", g.transform, new Vector3(0, height * 0.4f, 0), new Vector3(width * 0.9f, height * 0.8f, length * 0.9f), false);
            HitCollider("Head", g.transform, new Vector3(0, height * 0.9f, length * 0.25f), new Vector3(width * 0.6f, height * 0.2f, length * 0.5f), true);

            CNpcBase npc;
            // Spider gets CSpider; Friendly and Grazer get CFriendlyNpc, with eatsGrass true only
            // for Grazer. Enemy and Shooter fall to CEnemyNpc.
            switch (kind)
            {
                case Kind.Spider:
                    npc = g.AddComponent<CSpider>();
                    break;
                case Kind.Friendly:
                case Kind.Grazer:
                    npc = g.AddComponent<CFriendlyNpc>();
                    Kit.Set(npc, "eatsGrass", kind == Kind.Grazer);
                    break;
                default:
                    npc = g.AddComponent<CEnemyNpc>();
                    break;
            }
            // Every kind but Friendly and Grazer is an enemy, and only enemies get 20 health
            // instead of 10.
            bool enemy = kind == Kind.Enemy || kind == Kind.Shooter || kind == Kind.Spider;
            // raycastPivot sits 0.1 ahead of the main box's front face; for a zombie its z is 0.3
            // + 0.1 = 0.4.
            Kit.Set(npc, "maxHealth", (short)(enemy ? 20 : 10), "armor", (short)0, "walkMovement", 0.02f, "runMovement", 0.05f,
                "baseSpeedAnim", 1f, "runningSpeedAnim", 1.5f, "jumpSpeed", 1.2f, "npcType", type, "movingType", moving,
                "raycastPivot", new Vector3(0, 0.5f, length / 2 + 0.1f), "size", size, "meshRenderer", renderer, "mainCollider", main);
            // Shooters drop one meat and two arrows, and the others drop one meat; each reward has
            // probability 1.
            Kit.Set(npc, "rewards", kind == Kind.Shooter
                ? new[] { new SReward { type = EBlockType.Meat, amount = 1, probability = 1f }, new SReward { type = EBlockType.Arrow, amount = 2, probability = 1f } }
                : new[] { new SReward { type = EBlockType.Meat, amount = 1, probability = 1f } });
            if (enemy)
            {
                // Enemy-only values. minDayCount is read per type from
                // CConfigGame.NPC.npcGeneratorData. Shooters hit for 4 at range 10, and the other
                // enemies hit for 5 at range 1.2. Damage height is 0.8 of the body height.
                Kit.Set(npc, "nightSpeedRate", 1.3f, "visibilityRange", 12f, "visibilityIncreaseAtNight", 6f, "visibilityAngle", 120f,
                    "damagePause", 1.5f, "damageDelay", 0.5f, "damageHeight", height * 0.8f,
                    "minDayCount", CConfigGame.NPC.npcGeneratorData[type].minDaysCount,
                    "damageInfo", new DamageInfo(kind == Kind.Shooter ? 4 : 5, EWeaponType.Hand, 2f),
                    "damageRange", kind == Kind.Shooter ? 10f : 1.2f, "playerRayOffset", new Vector3(0, 0.3f, 0));
            }
            return g;
        }

        static void HitCollider(string name, Transform parent, Vector3 center, Vector3 size, bool head)
        {
            // Each hit box sits on its own child object on the ShootCollider layer. Center and
            // size are that collider's local values, and IsHead tells the head box from the body
            // box.
            var g = Kit.Go(name, parent);
            g.layer = Layer.ShootCollider;
            var box = g.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            g.AddComponent<CNpcCollider>().IsHead = head;
        }

        // ---------------------------------------------------------------- UI prefabs

        /// <summary>A saved world in the load list.</summary>
        public static GameObject LoadGameButton
        {
            get
            {
                if (loadGameButton != null) return loadGameButton;
                // The world name goes to the child text "Label" that Kit.Text supplies under the
                // button.
                var r = ButtonPrefab("LoadGameButton");
                var load = r.gameObject.AddComponent<CUILoadGameButton>();
                Kit.Set(load, "worldNameText", Kit.Text("Label", r));
                r.GetComponent<Button>().onClick.AddListener(load.ButtonClick);
                // The assignment caches the prefab and returns it in one step.
                return loadGameButton = r.gameObject;
            }
        }

        /// <summary>A saved POI or map in the save list.</summary>
        public static GameObject SavePoiButton
        {
            get
            {
                if (savePoiButton != null) return savePoiButton;
                // Unlike the other buttons, this one skips ButtonPrefab; Scenes.SaveButton lays it
                // out.
                var r = Kit.Prefab("SavePoiButton").AddComponent<RectTransform>();
                Scenes.SaveButton(r);
                return savePoiButton = r.gameObject;
            }
        }

        /// <summary>A saved POI or map in the load list.</summary>
        public static GameObject LoadPoiButton
        {
            get
            {
                if (loadPoiButton != null) return loadPoiButton;
                var r = ButtonPrefab("LoadPoiButton");
                var load = r.gameObject.AddComponent<CUILoadWorldPoiButton>();
                Kit.Set(load, "nameText", Kit.Text("Label", r));
                r.GetComponent<Button>().onClick.AddListener(load.ButtonClick);
                return loadPoiButton = r.gameObject;
            }
        }

        /// <summary>An inventory cell: frame, item image, amount; a click selects it.</summary>
        public static GameObject InventoryItem
        {
            get
            {
                if (inventoryItem != null) return inventoryItem;
                var r = ButtonPrefab("InventoryItem");
                var cell = r.gameObject.AddComponent<CInventoryItemComponent>();
                // The frame is the root's own Image from ButtonPrefab, while the item image and
                // the amount text are children.
                Kit.Set(cell, "frameImage", r.GetComponent<Image>(), "itemImage", Kit.Image("Item", r), "itemAmountText", Kit.Text("Amount", r));
                r.GetComponent<Button>().onClick.AddListener(cell.Select);
                return inventoryItem = r.gameObject;
            }
        }

        /// <summary>A recipe tile of the craft tab; a click selects it.</summary>
        public static GameObject CraftItem
        {
            get
            {
                if (craftItem != null) return craftItem;
                var r = ButtonPrefab("CraftItem");
                var tile = r.gameObject.AddComponent<CCraftingItemComponent>();
                var name = Kit.Text("Name", r);
                var time = Kit.Rect("Time", r);
                // The name's CTextTranslation goes onto the "Name" text's object. The product-time
                // text is a child of the "Time" rect rather than of the root. Art.Sprites supplies
                // four ability and two source icons.
                Kit.Set(tile, "itemImage", Kit.Image("Item", r), "itemName", name.gameObject.AddComponent<CTextTranslation>(),
                    "abilityIcon", Kit.Image("AbilityIcon", r), "sourceIcon", Kit.Image("SourceIcon", r), "abilityNum", Kit.Text("AbilityNum", r),
                    "productTime", Kit.Text("ProductTime", time), "timeTransform", time.transform, "abilityIcons", Art.Sprites(4), "sourceIcons", Art.Sprites(2));
                r.GetComponent<Button>().onClick.AddListener(tile.Select);
                return craftItem = r.gameObject;
            }
        }

        static RectTransform ButtonPrefab(string name)
        {
            // Every button prefab is 280 by 100, with an Image using Art.Sprite and a Button;
            // callers add the game component.
            var r = Kit.Prefab(name).AddComponent<RectTransform>();
            r.sizeDelta = new Vector2(280, 100);
            r.gameObject.AddComponent<Image>().sprite = Art.Sprite;
            r.gameObject.AddComponent<Button>();
            return r;
        }
    }
}
