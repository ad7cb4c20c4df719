/*
 * Maps game state held in Globals to the SaveConstants keys, grouped as settings, upgrades, best
 * score and money. Load methods overwrite the Globals fields with stored values or the defaults
 * given here. Save methods only stage values through SaveHelper, and SaveAllGameData flushes them
 * to storage.
 */
using UnityEngine;

public class SaveManager
{
	/// <summary>
	/// Wipes all of PlayerPrefs, but Globals keeps its current values until the next load.
	/// </summary>
	public static void ResetGameData()
	{
		SaveHelper.DeleteAllKeys();
	}
	
	public static void SaveAllGameData()
	{								
		SaveHelper.WriteToDisc();
	}
	
	public static void LoadSettings()
	{
		Globals.sensitivity = SaveHelper.LoadFloat(SaveConstants.sensitivity, 0.5f);
		// The enum is stored as its integer value, with TOUCH as the default.
		Globals.controlMode = (Globals.ControlMode) SaveHelper.LoadInt(SaveConstants.controlMode, (int) Globals.ControlMode.TOUCH);
		
		Globals.hasRemoveAds = SaveHelper.LoadBool(SaveConstants.hasRemoveAds, false);
		Globals.hasDoubleCoins = SaveHelper.LoadBool(SaveConstants.hasDoubleCoin, false);
	}
	
	public static void SaveSettings()
	{				
		SaveHelper.SaveFloat(SaveConstants.sensitivity, Globals.sensitivity);
		SaveHelper.SaveInt(SaveConstants.controlMode, (int) Globals.controlMode);
		
		SaveHelper.SaveBool(SaveConstants.hasRemoveAds, Globals.hasRemoveAds);
		SaveHelper.SaveBool(SaveConstants.hasDoubleCoin, Globals.hasDoubleCoins);
	}
	

	
	public static void LoadUpgrades()
	{
		Globals.clipSizeLevel = SaveHelper.LoadInt(SaveConstants.clipSize, 0);
		Globals.fireRateLevel = SaveHelper.LoadInt(SaveConstants.fireRate, 0);
		
		Globals.totalMoney = SaveHelper.LoadInt(SaveConstants.totalMoney, 0);
		// Gems default to 1, not 0, when nothing is stored; LoadMoney uses the same default.
		Globals.totalGems = SaveHelper.LoadInt(SaveConstants.totalGems, 1);
		
		Globals.hasSemiAuto = SaveHelper.LoadBool(SaveConstants.hasSemiAuto, false);
		Globals.hasLevel2 = SaveHelper.LoadBool(SaveConstants.hasLevel2, false);
		Globals.hasNoKick = SaveHelper.LoadBool(SaveConstants.hasNoKick, false);
	}
	
	public static void SaveUpgrades()
	{
		SaveHelper.SaveInt(SaveConstants.fireRate, Globals.fireRateLevel);
	    SaveHelper.SaveInt(SaveConstants.clipSize, Globals.clipSizeLevel);
		
		// Saving upgrades also writes money and gems, so a purchase's cost and its result are
		// staged together.
		SaveHelper.SaveInt(SaveConstants.totalMoney, Globals.totalMoney);
		SaveHelper.SaveInt(SaveConstants.totalGems, Globals.totalGems);
		
		SaveHelper.SaveBool(SaveConstants.hasSemiAuto, Globals.hasSemiAuto);
		SaveHelper.SaveBool(SaveConstants.hasLevel2, Globals.hasLevel2);
		SaveHelper.SaveBool(SaveConstants.hasNoKick, Globals.hasNoKick);
	}
	
	public static void SaveScore()
	{
		SaveHelper.SaveInt(SaveConstants.yourBest, Globals.yourBest);
	}
	
	public static void LoadScore()
	{
		Globals.yourBest = SaveHelper.LoadInt(SaveConstants.yourBest, 0);
	}
	
	public static void SaveMoney()
	{
		SaveHelper.SaveInt(SaveConstants.totalMoney, Globals.totalMoney);
		SaveHelper.SaveInt(SaveConstants.totalGems, Globals.totalGems);
	}
	
	public static void LoadMoney()
	{
		Globals.totalMoney = SaveHelper.LoadInt(SaveConstants.totalMoney, 0);
		Globals.totalGems = SaveHelper.LoadInt(SaveConstants.totalGems, 1);
	}
}
