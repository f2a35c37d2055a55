/*
 * Loads achievement definitions from CSV text, groups them by achievement type and keeps one
 * progress count per type. Init must run first, because the counts are loaded by walking the
 * parsed type groups and every other method indexes those dictionaries. Each progress report
 * updates the type's count, unlocks every still-locked entry whose threshold is reached and
 * notifies the achievement manager. SaveAchieveCnt writes the counts back through the save
 * manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchieveData
{
   
    /// <summary>
    /// Definitions grouped by type in CSV row order; the unlock state lives on each entry.
    /// </summary>
    Dictionary<AchieveType, List<AchieveUnlockData>> achieveDataDic;
    /// <summary>
    /// Progress count per type, keyed the same as achieveDataDic once loaded.
    /// </summary>
    Dictionary<AchieveType, int> achieveDataCnt;

    public AchieveData(){
    }


	public void Init( string text){
        ParseAchieveDataFromCSV(text);
        LoadAchieveCnt();
	}

    void ParseAchieveDataFromCSV( string text){
        List<List<string>> lines = ReadCSV2Grid(text);

        achieveDataDic = new Dictionary<AchieveType, List<AchieveUnlockData>>();

        for( int i = 0; i < lines.Count; i++){
            List<string> words = lines[i];

            // Column order: number, two platform IDs, type name, threshold, count mode flag, name
            // key, text, points. A malformed number or an unknown type name throws.
            int no = int.Parse( words[0]);

            string plat_google = words[1];
            string plat_apple = words[2];

            AchieveType type = (AchieveType) Enum.Parse(typeof(AchieveType), words[3]);
            int unlockNum = int.Parse( words[4]);
            // Only the value 1 makes the type keep the highest reported value instead of a running
            // sum.
            bool compareMax = int.Parse( words[5]) == 1;

            string nameKey = words[6];
            string explain = words[7];
            int point = int.Parse( words[8]);
    
            AchieveUnlockData achieveData = new AchieveUnlockData();

            if( achieveDataDic.ContainsKey( type)){
                List<AchieveUnlockData> dataLine = achieveDataDic[type];
                dataLine.Add( achieveData);
            }else{
                List<AchieveUnlockData> dataLine = new List<AchieveUnlockData>();
                achieveDataDic.Add( type, dataLine);
                dataLine.Add( achieveData);
            }

            achieveData.no = no;
            achieveData.googlePlayID = plat_google;
            achieveData.appStoreID = plat_apple;
            achieveData.type = type;
            achieveData.unlockNum = unlockNum;
            achieveData.compareMax = compareMax;
            achieveData.nameKey =  nameKey;
            achieveData.explain = explain;
            achieveData.point = point;
        }

    }

    void LoadAchieveCnt(){

        achieveDataCnt = new Dictionary<AchieveType, int>();

        foreach( var key in achieveDataDic.Keys){

            int cnt = SingletonMonoBehaviour<SaveMgr>.Instance.LoadAchieveData(key.ToString());
            achieveDataCnt.Add( key, cnt);

            // Reporting 0 leaves the loaded count unchanged in either mode, so this only marks
            // entries the saved count already reaches as unlocked again; the unlock flags
            // themselves are not saved.
            CheckUnLockAchieve(key, 0);
        }
    }

    public void SaveAchieveCnt(){
        foreach( var pair in achieveDataCnt){
            SingletonMonoBehaviour<SaveMgr>.Instance.SaveAchieveData(pair.Key.ToString(), pair.Value);
        }

    }

    /// <summary>
    /// Returns only the entries unlocked by this call. A type with no CSV rows throws
    /// KeyNotFoundException.
    /// </summary>
    public List<AchieveUnlockData> CheckUnLockAchieve( AchieveType type, int num){
        List<AchieveUnlockData> achieveDataLine = getAchieveDataLine(type);
        int cnt = addOrMaxAchieveCnt(type, num);

        List<AchieveUnlockData> retList = new List<AchieveUnlockData>();

		foreach( var data in achieveDataLine){
			if (!data.unLocked && data.unlockNum <= cnt) {
				OnUnLockAchieve (data);
				retList.Add (data);
			}
		}

        return retList;
    }

    void OnUnLockAchieve(AchieveUnlockData achieveData){
        achieveData.unLocked = true;

        Debug.Log("UNLOCK ACHEVE " + achieveData.nameKey);

		SingletonMonoBehaviour<AchieveMgr>.Instance.OnUnLockAchieve(achieveData);

    }

    List<List<string>> ReadCSV2Grid( string csvString){
        // The grid is indexed [column, row]; row 0 is the header.
        string[,] grid = CSVReader.SplitCsvGrid( csvString);

        List<List<string>> lines = new List<List<string>>();

        //skip first line.
        for( int y = 1; y < grid.GetUpperBound(1); y++){

            List<string> words = new List<string>();

            for( int x = 0; x < grid.GetUpperBound(0); x ++)
            {
                words.Add( grid[x,y]);
            }

            lines.Add( words);
        }

        return lines;
    }

    List<AchieveUnlockData> getAchieveDataLine( AchieveType type){
        return achieveDataDic[type];
    }

    int addOrMaxAchieveCnt( AchieveType type, int num){
        List<AchieveUnlockData> dataLine = getAchieveDataLine(type);

        int cnt = achieveDataCnt[type];
        // The first row's flag sets the mode for the whole type. For example, with a count of 3
        // and a report of 2, sum mode gives 5 and max mode keeps 3.
        if( !dataLine[0].compareMax){
            cnt += num;
        }
        else{
            cnt = Mathf.Max(num, cnt);
        }

        achieveDataCnt[type] = cnt;

        return cnt;
    }
}
