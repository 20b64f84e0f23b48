/*
 * Builds the player's object tree and wires its parts together and to the in-game controller. The
 * root carries the character controller, audio, manager and movement; its camera child carries the
 * filter and hand picker, and under the camera hang the held-block chunk, the hand with weapon
 * slots and arrow points, and block particles; a trigger and coroutine holder finish the root.
 * Each Kit.Set call can pass only references already made, so the picker precedes the hand chunk
 * and hand, and the manager gets its chunk and filter only after both exist. ChunkObject and
 * MeshChild build both the hand chunk and the chunk prefab.
 */
using CraftingDead;
using SolvoTix;
using SolvoTix.Mobile;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Returned by Player with every field filled.
        /// </summary>
        class PlayerParts
        {
            public GameObject root;
            public Camera camera;
            public CPlayerManager manager;
            public CDFpsController fps;
            public CHandItemController hand;
            public CInHandChunk handChunk;
            public CFilterController filter;
        }

        /// <summary>The player: controller capsule, manager and movement, the camera with the hand
        /// picker, the held-block chunk and the weapon models, a trigger and the coroutine holder.</summary>
        static PlayerParts Player(CInGameController game, RectTransform hud)
        {
            var p = new PlayerParts();
            p.root = Kit.Go("Player");
            p.root.tag = "Player";
            p.root.layer = Layer.Player;
            p.root.transform.position = new Vector3(0, 40, 0);
            // With the controller's default centre at the root, the 1.85-high capsule reaches
            // 0.925 above it, so the camera at 0.7 sits 0.225 below its top.
            var body = p.root.AddComponent<CharacterController>();
            body.radius = 0.4f;
            body.height = 1.85f;
            p.root.AddComponent<AudioSource>();
            p.manager = p.root.AddComponent<CPlayerManager>();
            p.fps = p.root.AddComponent<CDFpsController>();
            Kit.Set(p.fps, "freezeTime", 0.5f);
            game.playerManager = p.manager;
            game.playerTransform = p.root.transform;
            game.firstPersonController = p.fps;

            var cameraGo = Kit.Go("Camera", p.root.transform);
            cameraGo.tag = "MainCamera";
            cameraGo.transform.localPosition = new Vector3(0, 0.7f, 0);
            p.camera = cameraGo.AddComponent<Camera>();
            p.camera.fieldOfView = 85;
            Kit.Set(game, "playeraCamera3D", p.camera);

            p.filter = cameraGo.AddComponent<CFilterController>();
            Kit.Set(p.filter, "cam", p.camera, "playerManager", p.manager);

            // Created before the hand chunk and hand because both are given this picker below; the
            // picker itself receives the hand weapon, chunk, particles and camera only once those
            // exist.
            game.handPicker = cameraGo.AddComponent<CHandPicker>();

            // The held block or item, drawn as a one-block chunk (ignored by the picker's ray).
            p.handChunk = ChunkObject<CInHandChunk>(Kit.Go("HandChunk", cameraGo.transform), Layer.IgnoreRaycast);
            // In camera space this is 0.4 right, 0.4 down and 0.7 ahead; at scale 0.3 each unit
            // cell of the chunk shows as 0.3 units.
            p.handChunk.transform.localPosition = new Vector3(0.4f, -0.4f, 0.7f);
            p.handChunk.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            Kit.Set(p.handChunk, "handPicker", game.handPicker);

            // Hand-held models: one placeholder per model slot, each with the animation events its clips send.
            var handGo = Kit.Go("Hand", cameraGo.transform);
            p.hand = handGo.AddComponent<CHandItemController>();
            game.handItemController = p.hand;
            // Seven slots, handed in this order to the hand controller as its weapons array, so
            // the loop index is the slot index; each starts inactive.
            var weapons = new GameObject[7];
            for (int i = 0; i < weapons.Length; i++)
            {
                weapons[i] = Kit.Go("Weapon" + i, handGo.transform);
                var animator = weapons[i].AddComponent<Animator>();
                WeaponEvents(animator);
                weapons[i].AddComponent<CWeapon>();
                weapons[i].SetActive(false);
            }
            var arrowPos = Kit.Go("ArrowPos", handGo.transform);
            arrowPos.transform.localPosition = new Vector3(0, 0, 0.5f);
            var weaponArrow = Kit.Go("WeaponArrow", handGo.transform);
            var arrows = Kit.Go("Arrows");
            var crosshair = Kit.Image("Crosshair", hud).gameObject;
            crosshair.SetActive(false);
            Kit.Set(p.hand, "weapons", weapons, "weaponArrow", weaponArrow, "container", arrows, "arrowPrefab", Assets.Arrow,
                "crosshair", crosshair, "arrowForce", 30, "cameraPos", cameraGo.transform, "arrowPos", arrowPos.transform);
            game.handPicker.handWeapon = p.hand;

            var particles = Kit.Go("BlockParticles", cameraGo.transform);
            particles.AddComponent<ParticleSystem>();
            Kit.Set(game.handPicker, "handSpeed", 0.3f, "handChunk", p.handChunk, "blockParticleSystem", particles,
                "blockParticleMaterial", Art.Material(), "cameraTransform", cameraGo.transform);
            Kit.Set(p.manager, "handChunk", p.handChunk, "hudFilterController", p.filter);

            // Enemies that walk into this trigger turn to face the player.
            var trigger = Kit.Go("Trigger", p.root.transform);
            // Same IgnoreRaycast layer as the hand chunk; the 2-unit trigger box is centred on the
            // root, reaching 1 unit out on each axis.
            trigger.layer = Layer.IgnoreRaycast;
            var box = trigger.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2, 2, 2);
            trigger.AddComponent<CPlayerCollisionController>();

            var live = Kit.Go("LiveCoroutines", p.root.transform);
            p.manager.liveCoroutines = live.AddComponent<CLiveCoroutines>();
            return p;
        }

        /// <summary>The events a weapon's clips send (art): a swing, dig or stab hits and re-arms; a
        /// shot fires the arrow, re-nocks and re-arms.</summary>
        static void WeaponEvents(Animator animator)
        {
            // Melee triggers share one event pair, so another needs only a name in this array; in
            // every clip EnableDamage comes last.
            foreach (var swing in new[] { "Attack", "Swing", "Dig" })
            {
                animator.AddTriggerEvent(swing, "Attack", 0.15f);
                animator.AddTriggerEvent(swing, "EnableDamage", 0.3f);
            }
            animator.AddTriggerEvent("Shoot", "Shoot", 0.1f);
            animator.AddTriggerEvent("Shoot", "ResetBow", 0.3f);
            animator.AddTriggerEvent("Shoot", "EnableDamage", 0.3f);
        }

        /// <summary>A chunk object as the chunk prefab holds it: opaque and transparent mesh children,
        /// a mesh collider and a box collider around the 10x10x10 cells.</summary>
        internal static void ChunkPrefab(GameObject g)
        {
            ChunkObject<CChunk>(g, Layer.Chunk);
        }

        /// <summary>
        /// Shared by the hand chunk and the chunk prefab, which differ only in component type and
        /// layer.
        /// </summary>
        static T ChunkObject<T>(GameObject g, int layer) where T : CChunk
        {
            // Set on the root and on each mesh child, since Unity layers are not inherited by
            // children.
            g.layer = layer;
            var meshCollider = g.AddComponent<MeshCollider>();
            var box = g.AddComponent<BoxCollider>();
            // Centre 4.5 with size 10 spans -0.5 to 9.5 on each axis: ten unit cells centred on 0
            // through 9. The box starts disabled.
            box.center = new Vector3(4.5f, 4.5f, 4.5f);
            box.size = new Vector3(10, 10, 10);
            box.enabled = false;
            var opaque = MeshChild("Opaque", g.transform, layer);
            var transparent = MeshChild("Transparent", g.transform, layer);
            var chunk = g.AddComponent<T>();
            // On an active object Unity runs the new component's Awake inside AddComponent, so
            // Awake sees none of these references.
            Kit.Set(chunk, "meshFilter", opaque, "meshFilterTransparent", transparent, "meshCollider", meshCollider, "boxCollider", box);
            return chunk;
        }

        static MeshFilter MeshChild(string name, Transform parent, int layer)
        {
            var g = Kit.Go(name, parent);
            g.layer = layer;
            var filter = g.AddComponent<MeshFilter>();
            g.AddComponent<MeshRenderer>().sharedMaterial = Art.Material();
            return filter;
        }
    }
}
