using System;
using System.Collections;

using UnityEngine;

namespace SolvoTix
{
  /// <summary>
  /// Rozšiřující metody pro MonoBehaviour pro práci s časovými funkcemi
  /// </summary>
  public static class CTimerExtensionsForMonoBehaviour
  {
    /// <summary>
    /// Invokuje metodu v urcitom intervalu
    /// </summary>
    /// <param name="pAction">Invokovana metoda</param>
    /// <param name="pDelay">Zdrojeni spusteni metody</param>
    /// <param name="pCount">Pocet invokaci</param>
    /// <param name="pPause">Zdrzeni mezi invokacemi</param>
    /// <param name="pInfinite">Véčnost invokace</param>
    static IEnumerator Invoker(Action pAction, float pDelay, int pCount, float pPause,
      bool pUseTimeScale, bool pInfinite)
    {
      float currentTimer = 0;

      // Accumulates frame time rather than reading the clock, so pausing the time scale stops
      // scaled timers.
      while (currentTimer < pDelay)
      {
        currentTimer += GetDeltaTime(pUseTimeScale);
        yield return null;
      }
      // The first call always happens once, even when pCount is 0 or less.
      pAction();
      pCount--;

      currentTimer = 0;
      // pInfinite keeps the loop running regardless of pCount.
      while (pCount > 0 || pInfinite)
      {
        // The frame that fires resets the timer without adding that frame's time, so each interval
        // runs about one frame longer than pPause.
        if (currentTimer < pPause)
        {
          currentTimer += GetDeltaTime(pUseTimeScale);
        }
        else
        {
          pCount--;
          currentTimer = 0;
          pAction();
        }
        yield return null;
      }
    }

    static float GetDeltaTime(bool pUseTimeScale)
    {
      // Unscaled time keeps the timer running while Time.timeScale is 0.
      return pUseTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
    }


    /// <summary>
    /// Spustí korutinu pro zpožděné zavolání metody
    /// </summary>
    public static IEnumerator Timer(this MonoBehaviour pMono, Action pDelegate, float pDelay, bool pUseTimeScale = true)
    {
      var e = Invoker(pDelegate, pDelay, 1, 0, pUseTimeScale, false);
      pMono.StartCoroutine(e);
      // The returned enumerator is the handle to pass to StopTimer.
      return e;
    }

    /// <summary>
    /// Spustí korutinu pro zpožděné zavolání metody opakovaně v danem pocte a intervalu
    /// </summary>
    public static IEnumerator Timer(this MonoBehaviour pMono, Action pDelegate, float pDelay, int pCount, float pPause, bool pUseTimeScale = true)
    {
      var e = Invoker(pDelegate, pDelay, pCount, pPause, pUseTimeScale, false);
      pMono.StartCoroutine(e);
      return e;
    }

    /// <summary>
    /// Spustí korutinu pro zpožděné zavolání metody opakovaně bez omezení v danem intervalu
    /// </summary>
    public static IEnumerator Timer(this MonoBehaviour pMono, Action pDelegate, float pDelay, float pPause, bool pUseTimeScale = true)
    {
      var e = Invoker(pDelegate, pDelay, 0, pPause, pUseTimeScale, true);
      pMono.StartCoroutine(e);
      return e;
    }

    /// <summary>
    /// Zastavi zapnuty casovac
    /// </summary>
    public static void StopTimer(this MonoBehaviour pMono, IEnumerator pTimer)
    {
      // Needs the same MonoBehaviour that started the coroutine, and stopping it does nothing once
      // it has finished.
      pMono.StopCoroutine(pTimer);
    }
  }
}
