/*
 * Holds a snapshot of player progress: gold, level counter, played time, highest opened level and
 * a save version. It can be built from current PlayerPrefs, written to a key-value XML string and
 * read back from such a string. TEST_1 checks that a PlayerPrefs snapshot survives this round
 * trip.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;
using I2.MiniGames;


public class SlotsGameSaveDocument
{
    ///XML DOCUMENT/NOTEPAD, SAVED MEMBERS
    private const int mcCurrentSaveVersion = 1;
    
    /// <summary>
    /// Key names shared by ToXMLString and the string constructor; renaming one breaks reading of
    /// strings written with the old name.
    /// </summary>
    const string mcAttribute_SaveVersion = "SaveVersion";
    const string mcAttribute_CurrentGold = "CurrentGold";
    const string mcAttribute_CurrentLevelCounter = "CurrentLevelCounter";
    const string mcAttribute_PlayedTime = "PlayedTime";
    const string mcAttribute_MaxOpenedLevelId = "MaxOpenedLevelId";
    
    public long mSaveVersion = mcCurrentSaveVersion;
    public long mCurrentGold;
    public long mCurrentLevelCounter;
    public double mPlayedTime;
    public int mMaxOpenedLevelId;
    /// <summary>
    /// False only for a document whose string could not be read.
    /// </summary>
    public bool mIsRead = true;
    
    public SlotsGameSaveDocument()
    {
        mSaveVersion = mcCurrentSaveVersion;
        // Takes every value from the current PlayerPrefs and stamps the current save version.
        mCurrentLevelCounter = PlayerPrefsUtility.GetLong_LevelCounter();
        mCurrentGold = PlayerPrefsUtility.GetLong_Gold();
        mPlayedTime = PlayerPrefsUtility.GetFloat_ApplicationPlayedTotalTime();
        mMaxOpenedLevelId = PlayerPrefsRoomProgress.GetMaxOpenedLevelId();
    }
    
    public SlotsGameSaveDocument(string XMLStr)
    {
        // On a parse failure the exception is reported and swallowed, and mIsRead is false. Fields
        // not yet read keep their C# defaults (0), except the save version, which keeps its
        // initializer.
        try
        {
            SimpleXMLKeyValueExporter xml_save = new SimpleXMLKeyValueExporter(XMLStr, true);
            mPlayedTime = xml_save.ReadDouble(mcAttribute_PlayedTime, 0);
            mSaveVersion = xml_save.ReadLong(mcAttribute_SaveVersion, mcCurrentSaveVersion);
            // A missing gold key falls back to the gold in PlayerPrefs rather than 0. Other
            // missing keys read as 0, and a missing version reads as the current version.
            mCurrentGold = xml_save.ReadLong(mcAttribute_CurrentGold, PlayerPrefsUtility.GetLong_Gold());
            mCurrentLevelCounter = xml_save.ReadLong(mcAttribute_CurrentLevelCounter, 0);
            mMaxOpenedLevelId = xml_save.ReadInt(mcAttribute_MaxOpenedLevelId, 0);
        }
        catch (Exception e)
        {
            mIsRead = false;
            AndroidMessage.Create("EgyptSlotsGameSaveDocument failed by exception", e.ToString());
            Utility.DebugError(e.ToString());
        }
    }

    public string ToXMLString()
    {
        // All five fields are written, including the stored version, so a document read from an
        // older string keeps that version when written again.
        SimpleXMLKeyValueExporter xml_save = new SimpleXMLKeyValueExporter(true);
        
        xml_save.WriteLong(mcAttribute_CurrentGold, mCurrentGold);
        xml_save.WriteLong(mcAttribute_SaveVersion, mSaveVersion);
        xml_save.WriteLong(mcAttribute_CurrentLevelCounter, mCurrentLevelCounter);
        xml_save.WriteDouble(mcAttribute_PlayedTime, mPlayedTime);
        xml_save.WriteInt(mcAttribute_MaxOpenedLevelId, mMaxOpenedLevelId);
        
        return xml_save.ToXML();
    }

    /// <summary>
    /// Throws if any field differs after a PlayerPrefs snapshot is written and read back. Played
    /// time is compared within 0.0001, since it passes through text as a double. mIsRead is not
    /// checked.
    /// </summary>
    public static void TEST_1()
    {
        SlotsGameSaveDocument doc = new SlotsGameSaveDocument();
        string test = doc.ToXMLString();
        SlotsGameSaveDocument doc111 =  new SlotsGameSaveDocument(test);

        if( (doc.mCurrentGold - doc111.mCurrentGold != 0) ||
            (doc.mCurrentLevelCounter - doc111.mCurrentLevelCounter != 0) ||
            (doc.mSaveVersion - doc111.mSaveVersion != 0) ||
            (Math.Abs(doc.mPlayedTime - doc111.mPlayedTime) > 0.0001) ||
          (doc.mMaxOpenedLevelId - doc111.mMaxOpenedLevelId != 0) )
            throw new System.Exception("SlotsGameSaveDocument::TEST_1 #1");
    }
}
