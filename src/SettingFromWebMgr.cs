/*
 * Supplies the settings address, adding the current tick count as a query value so that each
 * request URL differs.
 */
using UnityEngine;
using System;

public class SettingFromWebMgr : SettingFromWebMgrBase<SettingFromWebMgr> {

    private const string filePath = "http://203.0.113.10/RnD/DSS/";
    private const string fileName = "";

	protected override string settingFileURL {
		get {
            return filePath + "?c=" + DateTime.Now.Ticks;   //同じ URLだとなぜか数度完了する。
		}
	}
}
