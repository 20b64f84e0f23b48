/*
 * Sorts file entries with saves before non-saves. Within each group, entries modified most
 * recently come first, because y is compared to x.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead {
    public struct SFileInfoComparer : IComparer<CStorage.SFileInfo> {
        public int Compare(CStorage.SFileInfo x, CStorage.SFileInfo y) {
            if(x.isSave && y.isSave || !x.isSave && !y.isSave)
                return y.lastModified.CompareTo(x.lastModified);
            else if(x.isSave)
                return -1;
            else
                return 1;

        }
    }
}
