/*
 * Runs a fast-build mode that is switched each frame by keyboard and mouse wheel. Pressing B on
 * captures the hand picker's aimed position and block and shows an outline cube there. While the
 * mode is on, X switches the step axis between x and z, and C switches delete mode. Each scroll
 * moves the cursor one unit and either places a block of the captured type or removes the block
 * there. The cursor and the captured block persist between frames and are refreshed only when the
 * mode is switched on again.
 */
using UnityEngine;

namespace CraftingDead {
  public class CFastBuild : CMonoBehaviour {

    [SerializeField]
    [Tooltip("Outline cube pro zvyrazneni aktualniho bloku")]
    protected COutlineCube editorOutlineBox;

    private bool isFastBuildEnabled;
    /// <summary>
    /// The moving cursor: it is taken from the aimed block on entering the mode, then only changed
    /// by scrolling.
    /// </summary>
    private CPosition3 pos;
    /// <summary>
    /// Only its type is used, as the type placed by every scroll step until the mode is entered
    /// again.
    /// </summary>
    private CBlock block;
    /// <summary>
    /// False steps along z and true along x; B does not reset it, so the axis and the outline's
    /// rotation carry into the next session.
    /// </summary>
    private bool isXAxis;
    private bool isDeleteMode;

    private void Update()
    {
      HandleFastBuild();
    }

    public void HandleFastBuild()
    {
      if (Input.GetKeyDown(KeyCode.B))
      {
        isFastBuildEnabled = !isFastBuildEnabled;
        if (isFastBuildEnabled)
        {
          Debug.Log("Jsem v modu B");

          var handPicker = SolvoTix.CSingleton<CInGameController>.Instance.handPicker;
          pos = handPicker.AimedBlockPos;
          block = handPicker.aimedBlock;
          
          editorOutlineBox.Show(pos.ToVector3());
        }
        else
        {
          editorOutlineBox.Hide();
        }
      }

      if (isFastBuildEnabled)
      {
        if (Input.GetKeyDown(KeyCode.X))
        {
          isXAxis = !isXAxis;
          if (isXAxis)
          {
            // The +90 and -90 turns cancel out, so the outline's rotation matches whichever axis
            // is active.
            editorOutlineBox.transform.Rotate(new Vector3(0, 90, 0));
          }
          else
          {
            editorOutlineBox.transform.Rotate(new Vector3(0, -90, 0));
          }
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
          isDeleteMode = !isDeleteMode;
          // Entering delete mode removes the block at the current position; leaving it removes
          // nothing.
          if (isDeleteMode)
          {
            SolvoTix.CSingleton<CInGameController>.Instance.world.RemoveBlock(pos, ESource.PlayerOrNPC);
          }
        }

        // One step per frame whatever the scroll amount: cursor (5,3,7) on the z axis scrolled up
        // becomes (5,3,8), and the edit happens there.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
          if (isXAxis)
          {
            pos.x++;
            
          }
          else
          {
            pos.z++;
          }
          // The outline follows the cursor before the world is edited at that spot.
          editorOutlineBox.Show(pos.ToVector3());
          
          if (isDeleteMode)
          {
            SolvoTix.CSingleton<CInGameController>.Instance.world.RemoveBlock(pos, ESource.PlayerOrNPC);
          }
          else
          {
            SolvoTix.CSingleton<CInGameController>.Instance.world.CreateBlock(block.type, pos, SDirectionInfo.defaultDirection, ESource.FastBuilder);
          }
          
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
          if (isXAxis)
          {
            pos.x--;
            
          }
          else
          {
            pos.z--;
          }
          editorOutlineBox.Show(pos.ToVector3());
          
          if (isDeleteMode)
          {
            SolvoTix.CSingleton<CInGameController>.Instance.world.RemoveBlock(pos, ESource.PlayerOrNPC);
          }
          else
          {
            SolvoTix.CSingleton<CInGameController>.Instance.world.CreateBlock(block.type, pos, SDirectionInfo.defaultDirection, ESource.FastBuilder);
          }
        }
      }
    }
  }
}
