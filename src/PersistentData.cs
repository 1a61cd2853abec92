using UnityEngine;
using System.IO;
using System;

/// <summary>
/// Store all persistent information here to be saved to a file
/// </summary>
public class PersistentData {

    /// <summary>
    /// Serializable so JsonUtility writes the public fields.
    /// </summary>
    [Serializable]
    private class DataBlob
    {
        public bool playedOnce;
        public string lastScene; //last scene played - data
    }

    private static PersistentData _Instance = null;

    private DataBlob _Data = new DataBlob();
    // Name of save file
    private string _SaveFile = "Sisters_Velvivio.ow";

    /// <summary>
    /// Singleton -- there can only be one
    /// </summary>
    public static PersistentData Instance
    {
        get
        {
            // Created on first access; the constructor then reads the save file, or writes one if
            // there is none.
            if(_Instance==null)
            {
                _Instance = new PersistentData();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public PersistentData()
    {
        LoadFile();
    }

    /// <summary>
    /// Load persistent data from file
    /// </summary>
    private void LoadFile()
    {
        // Check that file exists first
        string finalpath = Path.Combine(Application.persistentDataPath, _SaveFile);
        // A first run writes the default blob, so later runs find a file with playedOnce false.
        if(!File.Exists(finalpath))
        {
            // We'll set up for a write
            WriteFile();
        }
        else
        {
            string fileDat = File.ReadAllText(finalpath);
            // Fields absent from the JSON keep DataBlob defaults, since FromJson builds a fresh
            // instance.
            _Data = JsonUtility.FromJson<DataBlob>(fileDat); // Full replace
        }
    }

    /// <summary>
    /// Write persistent data to file
    /// </summary>
    private void WriteFile()
    {
        string finalpath = Path.Combine(Application.persistentDataPath, _SaveFile);
        // Convert to JSON string
        string theData = JsonUtility.ToJson(_Data);
        // Write file
        File.WriteAllText(finalpath, theData);
    }

    /// <summary>
    /// Whether the game has been played before
    /// </summary>
    public bool PlayedOnce
    {
        get
        {
            return _Data.playedOnce;
        }

        // Every assignment rewrites the whole file, even when the value is unchanged.
        set
        {
            _Data.playedOnce = value;
            WriteFile();
        }

    }
}
