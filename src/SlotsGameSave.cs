/*
 * Merges a cloud snapshot into local progress and sends the result back to the cloud.
 * MergeWithSnapshot parses the snapshot text into a document and merges it into a fresh save,
 * according to whether and when this device last synced. It then writes the outcome to PlayerPrefs
 * and the running game and asks GooglePlayServicesManager to upload it. The sync flags it sets in
 * PlayerPrefs decide how later merges behave.
 */
using System;


/// <summary>
/// Wraps one save document; the manager serializes mDoc when it saves.
/// </summary>
public class SlotsGameSave
{

    public SlotsGameSaveDocument mDoc;

    public SlotsGameSave()
    {
        mDoc = new SlotsGameSaveDocument();       
    }


    /// <summary>
    /// Applies mDoc to PlayerPrefs, the lobby rooms, the slot scene's gold and the level display,
    /// then sets both merge flags, so a later merge in this run falls into CurrSession_SynchedGPS
    /// and changes nothing.
    /// </summary>
    void PushChangesToPlayerPrefs()
    {        
        PlayerPrefsUtility.SetLong_Gold(mDoc.mCurrentGold);
        PlayerPrefsUtility.SetFloat_ApplicationPlayedTotalTime(mDoc.mPlayedTime);
        PlayerPrefsUtility.SetLong_LevelCounter(mDoc.mCurrentLevelCounter);
        UnityEngine.PlayerPrefs.Save();

        LobbyController.GetInstance().ForceOpenRooms(mDoc.mMaxOpenedLevelId);
        UnityEngine.PlayerPrefs.Save();

        BE.SceneSlotGame.GetInstance().SetGold(mDoc.mCurrentGold);
        LevelSystem.GetInstance().CheckLevelAchievement_and_MoveLevelProgressBar();

        BE.SceneSlotGame.GetInstance().SetCheckedLevelIndex( PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE() );

        // After all synchronization we can truly say that explicit merge was succeeded:
        PlayerPrefsUtility.OnMergedSnapshot_GooglePlayServices_ThisGameSession();
        PlayerPrefsUtility.OnGameEverMergedSnapshot_GooglePlayServices();
        UnityEngine.PlayerPrefs.Save();
    }




    #region MergeLogics


    enum CreationStatus
    {
        NeverSynchedGPS,
        PrevSession_SynchedGPS,
        CurrSession_SynchedGPS,
    };



    /// <summary>
    /// The ever-merged flag persists across runs, while the this-session flag is cleared in the
    /// manager's Awake; together they give three cases.
    /// </summary>
    static CreationStatus GetCurrentCreationStatus()
    {
        if(PlayerPrefsUtility.IsGameEverMergedSnapshot_GooglePlayServices())
        {
            if(PlayerPrefsUtility.IsMergedSnapshot_GooglePlayServices_ThisGameSession())
                return CreationStatus.CurrSession_SynchedGPS;
            else
                return CreationStatus.PrevSession_SynchedGPS;
        }
        else
            return CreationStatus.NeverSynchedGPS;
    }


    /// <summary>
    /// Called by the manager when a snapshot loads; mIsRead on the parsed document tells whether
    /// the server text could be read.
    /// </summary>
    public static void MergeWithSnapshot(GP_Snapshot snapshot)
    {      
        var newSave = new SlotsGameSave(); // Intentionally regeretate current:

        // Setup loaded info in:
        var rawSaveDataFromServer = new SlotsGameSaveDocument(snapshot.stringData);

        // An unreadable server copy is not merged: the local data is kept and uploaded as is.
        newSave.MergeWithNew(rawSaveDataFromServer.mIsRead ? rawSaveDataFromServer : null);

        // Sync with local info:
        newSave.PushChangesToPlayerPrefs();

        GooglePlayServicesManager.GetInstance().RequestSaveGame_2_GooglePlayServices(newSave);
    }



    /// <summary>
    /// Changes mDoc only; a null document leaves local data as it is.
    /// </summary>
    void MergeWithNew(SlotsGameSaveDocument newDoc)
    {     
        if(newDoc == null)
            return;

        Utility.DebugLog("GameSave::Merge - merging " + newDoc.ToXMLString());

        var creationStatus = GetCurrentCreationStatus();
        // Never synced: the cloud copy is treated as separate progress and added in. Example:
        // local gold 1000, server gold 5000 and mOriginalGoldCount 800 give 1000 + (5000 - 800) =
        // 5200; a sum at or below zero becomes 0.
        if(creationStatus == CreationStatus.NeverSynchedGPS)
        {      
            DebugAndroidCurrentState( "MergeWithNew::Created_NeverSynchGPS CURR Doc: ", mDoc );
            DebugAndroidCurrentState( "MergeWithNew::Created_NeverSynchGPS NEW Doc: ", newDoc );

            mDoc.mCurrentGold += (newDoc.mCurrentGold - (int)BE.SceneSlotGame.GetInstance().mOriginalGoldCount);
            if(mDoc.mCurrentGold <= 0) // Owning SO MUCH cheench?
                mDoc.mCurrentGold = 0; // This I have seen at Vegas at least. ;-)

            // Level counter and played time are summed, while the highest opened level is the
            // larger of the two.
            mDoc.mCurrentLevelCounter += newDoc.mCurrentLevelCounter;
            mDoc.mPlayedTime += newDoc.mPlayedTime;
            mDoc.mMaxOpenedLevelId = Math.Max(mDoc.mMaxOpenedLevelId, newDoc.mMaxOpenedLevelId);
        }
        else
        if(creationStatus == CreationStatus.PrevSession_SynchedGPS)
        {
            // Synced in an earlier run: the server copy applies only if its played time exceeds
            // the stored local total; gold is then taken from the server, and the other fields
            // take the maximum.
            if(PlayerPrefsUtility.GetFloat_ApplicationPlayedTotalTime() < newDoc.mPlayedTime)
            {
                DebugAndroidCurrentState( "MergeWithNew::Previously_SynchedGPS CURR Doc: ", mDoc );
                DebugAndroidCurrentState( "MergeWithNew::Previously_SynchedGPS NEW Doc: ", newDoc );


                mDoc.mCurrentGold = newDoc.mCurrentGold;

                mDoc.mCurrentLevelCounter = Math.Max(mDoc.mCurrentLevelCounter, newDoc.mCurrentLevelCounter);
                mDoc.mPlayedTime = Math.Max(mDoc.mPlayedTime, newDoc.mPlayedTime);
                mDoc.mMaxOpenedLevelId = Math.Max(mDoc.mMaxOpenedLevelId, newDoc.mMaxOpenedLevelId);
            }
            else
                if(GooglePlayServicesManager.GetInstance().mIsLogging)
                AndroidMessage.Create("Merging GameSaves Info", "Skipping Merge, Local status is newer then GPS!");
        }
        else
        if(creationStatus == CreationStatus.CurrSession_SynchedGPS)
        {
            //Impossible status!
        }
        else
        {
            AndroidMessage.Create("Merging GameSaves Info", "GameSave::MergeOnLoadingNewGameSave: CURRENT CreationStatus undefined, internal error");    
            Utility.DebugError("GameSave::MergeOnLoadingNewGameSave: CURRENT CreationStatus undefined, internal error");    
        }
    }



    /// <summary>
    /// Pop-up dump shown only in logging mode; with no document, it reads the values stored in
    /// PlayerPrefs instead.
    /// </summary>
    void DebugAndroidCurrentState(string prefixMSG, SlotsGameSaveDocument doc = null)
    {
        if(GooglePlayServicesManager.GetInstance().mIsLogging == false)
            return;

        var mergeMsg = prefixMSG;
        if(doc == null)
            mergeMsg += "\nCurrent (PlayerPrefs) state: ";
        else
            mergeMsg += "\nDocument params: ";

        mergeMsg += "\nGold: " + (doc == null ? PlayerPrefsUtility.GetLong_Gold() : doc.mCurrentGold);
        mergeMsg += "\nPlayedTime: " + (doc == null ? PlayerPrefsUtility.GetFloat_ApplicationPlayedTotalTime() : doc.mPlayedTime);
        mergeMsg += "\nLevelCounter: " + (doc == null ? PlayerPrefsUtility.GetLong_LevelCounter() : doc.mCurrentLevelCounter);
        AndroidMessage.Create("PlayerPrefs current state", mergeMsg);
    }


    #endregion

};
