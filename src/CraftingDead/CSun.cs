/*
 * Keeps a sun object at a fixed height above the player's horizontal position and orbits it around
 * that point once per game day. Start stores the starting offset and derives the speed from
 * CDayController's cycle length. LateUpdate reapplies the offset to the player's current position,
 * rotates it and stores the new offset. CDayController calls SetIntensity with its day/night
 * blend.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Reprezentuje slunce ve scene
    /// </summary>
    public class CSun : CMonoBehaviour {
        //Uhel jedne otocky slunce za den
        private const float maxDegrees = 360f;

        [Tooltip("Svetlo, ktere slunce produkuje")]
        [SerializeField]
        private Light sunLight;

        [Tooltip("Intezita svitivosti slunce")]
        [SerializeField]
        [Range(0f, 8f)]
        private float intensity;

        [Tooltip("Rychlos tpohybu slunce")]
        [SerializeField]
        private float speed;

        [Tooltip("Vyska objektu slunce")]
        [SerializeField]
        private float height;

        private Transform targetTransform;
        private Vector3 relativeDistance;
        private Vector3 targetPosition {
            get {
                var v = targetTransform.position;
                v.y = height;
                return v;
            }
        }

        public float Intensity {
            get { return sunLight.intensity; }
            private set { sunLight.intensity = value; }
        }

        private void Start() {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);

            CInGameController controller = CSingleton<CInGameController>.Instance;
            targetTransform = controller.playerTransform;
            relativeDistance = transform.position - targetPosition;

            // The serialized speed is replaced: 360 degrees over about 411.4 s gives about 0.87
            // degrees per second.
            speed = maxDegrees / controller.dayController.totalSeconds;

        }

        private void LateUpdate() {
            Vector3 position = targetPosition;
            transform.position = position + relativeDistance;
            transform.RotateAround(position, CVector3.forward, speed * Time.deltaTime);
            // Storing the rotated offset lets the orbit accumulate while its center follows the
            // player.
            relativeDistance = transform.position - position;
        }

        public void SetIntensity(float delta) {
            // delta 0 gives full intensity and 1 gives zero; with intensity 2, delta 0.25 gives
            // 1.5. At zero or below, the light is switched off.
            delta = (1f - delta) * intensity;
            if(delta <= 0f) {
                if(sunLight.enabled) {
                    sunLight.enabled = false;
                }
            } else if(!sunLight.enabled) {
                sunLight.enabled = true;
            }
            Intensity = delta;
        }
    }
}
