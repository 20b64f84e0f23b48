/*
 * Shows the held block, either as an instantiated prefab or as a mesh built from its face data,
 * and plays short tweened animations on it. SetBlock and RemoveBlock replace the held object and
 * call UpdateMesh, which rebuilds meshData and passes it to SetMesh. Animations move the object
 * away from the rest position captured in Awake and back again. canAnimate blocks new moves until
 * a return tween finishes and re-enables the hand picker.
 */
namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;

    public class CInHandChunk : CChunk
    {
        /// <summary>
        /// Gate for AnimateMovingObject; false from the start of a move until a return tween
        /// completes.
        /// </summary>
        private bool canAnimate = true;
        /// <summary>
        /// Block rendered as a mesh, or the prefab block whose instance is blockGameObject; null
        /// when nothing is shown.
        /// </summary>
        private CBlockDataBase blockData;
        private GameObject blockGameObject;
        [SerializeField, Tooltip("Povinne.")]
        private CHandPicker handPicker;
        /// <summary>
        /// Rest local position recorded in Awake; every tween returns here.
        /// </summary>
        private Vector3 orig;
        private CMeshData meshData;
        private LTDescr moveX;
        private LTDescr moveY;
        private LTDescr moveZ;

        /// <summary>
        /// Each nonzero axis of pVec gets a tween out to orig plus that offset over pTime, then a
        /// second tween back to orig over pTime. When a return tween finishes, it re-enables the
        /// picker's damage and build and reopens the gate.
        /// </summary>
        private void AnimateMovingObject(GameObject pGameObject, Vector3 pVec, float pTime, bool isUsingAnim = false)
        {
            if (canAnimate)
            {
                if (pVec.x != 0f)
                {
                    moveX = LeanTween.moveLocalX(pGameObject, orig.x + pVec.x, pTime).setOnComplete(() => this.moveX = LeanTween.moveLocalX(pGameObject, this.orig.x, pTime).setOnComplete(delegate () {
                        this.handPicker.EnableDamage();
                        this.handPicker.EnableBuild();
                        this.canAnimate = true;
                    }));
                }
                if (pVec.y != 0f)
                {
                    moveY = LeanTween.moveLocalY(pGameObject, orig.y + pVec.y, pTime).setOnComplete(() => this.moveY = LeanTween.moveLocalY(pGameObject, this.orig.y, pTime).setOnComplete(delegate () {
                        this.handPicker.EnableDamage();
                        this.handPicker.EnableBuild();
                        this.canAnimate = true;
                    }));
                }
                if (pVec.z != 0f)
                {
                    moveZ = LeanTween.moveLocalZ(pGameObject, orig.z + pVec.z, pTime).setOnComplete(() => this.moveZ = LeanTween.moveLocalZ(pGameObject, this.orig.z, pTime).setOnComplete(delegate () {
                        this.handPicker.EnableDamage();
                        this.handPicker.EnableBuild();
                        this.canAnimate = true;
                    }));
                }
                // Cleared after the tweens are queued, so any call made while they run does
                // nothing.
                canAnimate = false;
            }
        }

        private void AnimateUsingObject(GameObject pGameObject, float pTime)
        {
            // Forces the gate open and snaps to the rest position, so this animation always
            // starts, even mid-move.
            canAnimate = true;
            pGameObject.transform.localPosition = orig;
            // After the snap, orig.z minus the local z is 0, so the offset is a 0.3 push along
            // local z and back.
            AnimateMovingObject(pGameObject, new Vector3(0f, 0f, (orig.z - pGameObject.transform.localPosition.z) + 0.3f), pTime, true);
        }

        public void AnimateMovingObject(Vector3 pVec, float time)
        {
            AnimateMovingObject(base.gameObject, pVec, time, false);
        }

        /// <summary>
        /// Cancels any running axis tweens, then runs the use animation at 0.15 s out and 0.15 s
        /// back.
        /// </summary>
        public void AnimateUsingObject()
        {
            if (moveX != null)
            {
                moveX.cancel();
            }
            if (moveY != null)
            {
                moveY.cancel();
            }
            if (moveZ != null)
            {
                moveZ.cancel();
            }
            AnimateUsingObject(base.gameObject, 0.15f);
        }

        private void Awake()
        {
            base.Awake();
            meshData = new CMeshData();
            orig = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, base.transform.localPosition.z);
        }

        /// <summary>
        /// A prefab instance is destroyed, and blockData is cleared in both cases, so UpdateMesh
        /// never touches the destroyed transform.
        /// </summary>
        public void RemoveBlock()
        {
            if (blockGameObject)
            {
                Destroy(blockGameObject);
            }
            blockData = null;
            UpdateMesh();
        }

        public override void UpdateMesh()
        {
            // Always cleared first, so with no block or a prefab block SetMesh receives an empty
            // mesh and only the instance, if any, is visible.
            meshData.Clear();
            if (blockData != null)
            {
                CPlayerManager playerManager = CSingleton<CInGameController>.Instance.playerManager;
                if (blockData is CGameObjectBlockData)
                {
                    if (blockData.category != EBlockCategory.Weapon)
                    {
                        // Non-weapon prefabs turn to match the player's facing and keep their own
                        // x tilt.
                        blockGameObject.transform.localEulerAngles = new Vector3(blockGameObject.transform.localEulerAngles.x, (float) CConfigBlocks.GetAngleFromDirection(playerManager.frontSide), 0f);
                    }
                    else
                    {
                        blockGameObject.transform.localEulerAngles = new Vector3(blockGameObject.transform.localEulerAngles.x, 90f, 0f);
                    }
                }
                else
                {
                    SDirectionInfo dirInfo = new SDirectionInfo(playerManager.frontSide, playerManager.rotationX, playerManager.rotationZ);
                    Vector3 blockPosition = new Vector3(0f, 1f, 0f);
                    // All six faces are built around (0, 1, 0), the same offset prefab instances
                    // use, and are oriented by the player's facing and rotation.
                    blockData.FaceDataUp(blockPosition, meshData, ref dirInfo, false);
                    blockData.FaceDataDown(blockPosition, meshData, ref dirInfo, false);
                    blockData.FaceDataNorth(blockPosition, meshData, ref dirInfo, false);
                    blockData.FaceDataSouth(blockPosition, meshData, ref dirInfo, false);
                    blockData.FaceDataEast(blockPosition, meshData, ref dirInfo, false);
                    blockData.FaceDataWest(blockPosition, meshData, ref dirInfo, false);
                    if (blockData.hasEmptySpaces)
                    {
                        blockData.FaceDataLeftBackDiagonal(blockPosition, meshData, ref dirInfo, false);
                        blockData.FaceDataLeftFrontDiagonal(blockPosition, meshData, ref dirInfo, false);
                        blockData.FaceDataRightBackDiagonal(blockPosition, meshData, ref dirInfo, false);
                        blockData.FaceDataRightFrontDiagonal(blockPosition, meshData, ref dirInfo, false);
                    }
                }
            }
            SetMesh(meshData);
        }

        public void SetBlock(CBlockDataBase pData)
        {
            if (blockGameObject)
            {
                Destroy(blockGameObject);
            }
            CGameObjectBlockData data = pData as CGameObjectBlockData;
            if (data != null)
            {
                if (data.category != EBlockCategory.Weapon)
                {
                    blockData = data;
                    blockGameObject = Instantiate<GameObject>(data.gameObject);
                    blockGameObject.layer = base.gameObject.layer;
                    // Only the root and its direct children are moved to this layer; deeper
                    // descendants keep their own.
                    foreach (Transform transform in blockGameObject.transform)
                    {
                        transform.gameObject.layer = base.gameObject.layer;
                    }
                    // worldPositionStays false keeps the prefab's local transform relative to this
                    // chunk before it is placed at (0, 1, 0).
                    blockGameObject.transform.SetParent(base.transform, false);
                    blockGameObject.transform.localPosition = new Vector3(0f, 1f, 0f);
                }
                else
                {
                    // Weapon prefabs are not shown here, so nothing is held afterwards.
                    blockData = null;
                    blockGameObject = null;
                }
            }
            else
            {
                // Any other data, including null, goes down the mesh path in UpdateMesh.
                blockData = pData;
                blockGameObject = null;
            }
            UpdateMesh();
        }
    }
}
