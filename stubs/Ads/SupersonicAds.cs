// Stand-in for the game's Supersonic wrapper: only forwards the pause state, which it logs.
using UnityEngine;

public class SupersonicAds
{
    public void OnApplicationPause(bool isPaused)
    {
        Debug.Log("Supersonic: application " + (isPaused ? "paused" : "resumed"));
    }
}
