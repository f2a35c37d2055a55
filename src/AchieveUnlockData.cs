/*
 * Holds one parsed achievement row: platform IDs, unlock threshold, count mode, display keys,
 * points and its runtime unlock flag.
 */
using UnityEngine;


[System.Serializable]
public class AchieveUnlockData{

    public int no;
    public AchieveType type;
    public string googlePlayID;
    public string appStoreID;
    public int unlockNum;
    public bool compareMax;

    public string nameKey;
    public string explain;
    public int point;

    public bool unLocked;

}
