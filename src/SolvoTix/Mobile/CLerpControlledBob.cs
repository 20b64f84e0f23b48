/*
 * Produces a one-dimensional bob offset over time: DoBobCycle lerps the offset from zero to
 * BobAmount over BobDuration seconds, then back to zero over the same span, while other code reads
 * the current value through Offset. Each step waits on WaitForFixedUpdate, so the cycle advances
 * only when a MonoBehaviour runs it as a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace SolvoTix.Mobile
{
    [System.Serializable]
    public class CLerpControlledBob
    {
        public float BobDuration;
        public float BobAmount;

        private float m_Offset = 0f;

        // provides the offset that can be used
        public float Offset()
        {
            return m_Offset;
        }

        public IEnumerator DoBobCycle()
        {

            // make the camera move down slightly
            float t = 0f;
            while(t < BobDuration)
            {
                m_Offset = Mathf.Lerp( 0f, BobAmount, t / BobDuration );
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            // make it move back to neutral
            t = 0f;
            while(t < BobDuration)
            {
                m_Offset = Mathf.Lerp( BobAmount, 0f, t / BobDuration );
                t += Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }
            // The loop exits with t at or just past BobDuration before the last lerp reaches zero,
            // so the offset is set to exactly zero here.
            m_Offset = 0f;
        }
    }
}
