// Stand-in for the game's AdColony wrapper: the rewarded (V4VC) ad is always available and is shown and closed at once.
using System;
using System.Collections;
using UnityEngine;

public class AdColonyAds
{
    public Action onCloseAction;

    public bool isV4vcAvailable
    {
        get { return true; }
    }

    public void ShowV4VC()
    {
        Debug.Log("AdColony: rewarded ad shown and closed");
        if (onCloseAction != null)
        {
            onCloseAction();
        }
    }

    public IEnumerator WaitFor4VCClose()
    {
        yield break;
    }
}
