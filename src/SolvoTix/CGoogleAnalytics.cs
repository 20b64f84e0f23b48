using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// Google Analytics: screen hits and events, written to the log one line each.
    /// </summary>
    [CSingletonAttribute(useLazyInitialization: true)]
    public class CGoogleAnalytics : CSingleton<CGoogleAnalytics>
    {
        private bool firstStartSent;

        /// <summary>
        /// Odesle zobrazeni obrazovky (menu)
        /// </summary>
        public void SendScreenHit(string pScreen)
        {
            CDebug.Log("GA screen: " + pScreen);
        }

        /// <summary>
        /// Odesle udalost, e.g. "GA event: DayController / NewDay / 2 / 0".
        /// </summary>
        public void SendLogEvent(EventHitBuilder pEvent)
        {
            string line = "GA event: " + pEvent.EventCategory + " / " + pEvent.EventAction;
            if (pEvent.EventLabel != null)
                line += " / " + pEvent.EventLabel;
            line += " / " + pEvent.EventValue;
            foreach (KeyValuePair<int, string> dimension in pEvent.CustomDimensions)
            {
                line += " [" + dimension.Key + ": " + dimension.Value + "]";
            }
            CDebug.Log(line);
        }

        /// <summary>
        /// Odesle udalost spusteni hry; only the first call of a run sends it.
        /// </summary>
        public void FirstStartGameHit()
        {
            if (firstStartSent)
                return;
            firstStartSent = true;
            SendLogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Start"));
        }
    }
}
