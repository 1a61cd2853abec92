/*
 * Keeps one DataManager alive across scene loads: the first instance persists and is published as
 * Instance, and later copies destroy themselves.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
	// Data Manager
	public static DataManager Instance;
	
	private bool stereoMode; 
	public bool StereoMode{ get{return stereoMode;} set{stereoMode = value;}}

    /// <summary>
    /// Static, so the flag outlives the scenes that spawn duplicates.
    /// </summary>
    private static bool _created = false;
	//SCRIPT OPERATION
	//-----------------------------------------------------------------------------------
	void Awake()
	{
		if (!_created) 
		{
			DontDestroyOnLoad(this.gameObject);
			_created = true;
            Instance = this;
		} 
		else 
		{
			Destroy (this.gameObject); // required!!
		}
	}
}
