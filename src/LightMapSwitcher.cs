using UnityEngine;

/// <summary>
/// Swaps baked lightmaps and reflection probe cubemaps for sets under
/// Resources/Lightmaps/&lt;set&gt;/. The number keys 0 to 4 select an index into lightmaps.
/// </summary>
public class LightMapSwitcher : MonoBehaviour {

	[SerializeField]
	private string[] lightmaps;

	private string lightmapPath = "Lightmaps/";
	
	// Currently loaded lightmaps
	private LightmapData[] CurrentLightmap;
	
	// New lightmaps that are going to be applied
	private LightmapData[] NewLightmap;
	
	// Storing all lightmaps
	private LightmapData[][] allLightmaps;

	
	// Currently loaded reflections
	private Texture[] CurrentReflections;
	
	// New reflections that are going to be applied
	private Texture[] NewReflections;
	
	// Storing all reflections
	private Texture[][] allReflections;
	
	private ReflectionProbe[] allReflectionProbes;

	// Use this for initialization
	void Start () 
	{
		// Needs at least one entry in lightmaps, or index 0 throws.
		SetLightmap(0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			SetLightmap(0);
		}
		else if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			SetLightmap(1);
		}
		else if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			SetLightmap(2);
		}
		else if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			SetLightmap(3);
		}
		else if(Input.GetKeyDown(KeyCode.Alpha4))
		{
			SetLightmap (4);
		}
	}
	
	/// <summary>
	/// Textures load by the current texture names, so each set must reuse the exact file names of
	/// the baked scene. A missing file loads as null.
	/// </summary>
	public void SetLightmap(int setToThis)
	{
		// ==================== Lightmaps ====================
		// Storing the current lightmaps into the array
		CurrentLightmap = LightmapSettings.lightmaps;
		
		// Create a new array for new lightmaps based on the current lightmaps length
		NewLightmap = new LightmapData[CurrentLightmap.Length];
		
		// Applying and allocating the new lightmaps	
		for(int i = 0; i < CurrentLightmap.Length; i++)
		{
			// Allocating new place in memory
			NewLightmap[i] = new LightmapData();
			
			// Important: Assign new lightmap file names from the current lightmaps
			NewLightmap[i].lightmapColor = Resources.Load
				(lightmapPath + lightmaps[setToThis] + "/" + CurrentLightmap[i].lightmapColor.name) as Texture2D;

			// Every current lightmap must have a directional map, or .name throws on null.
			NewLightmap[i].lightmapDir = Resources.Load
				(lightmapPath + lightmaps[setToThis] + "/" + CurrentLightmap[i].lightmapDir.name) as Texture2D;
		}
		
		// Applying the new lightmaps
		LightmapSettings.lightmaps = NewLightmap;
		
		
		// ==================== Reflection Probes ====================
		allReflectionProbes = FindObjectsOfType<ReflectionProbe>();

		CurrentReflections = new Texture[allReflectionProbes.Length];
		
		NewReflections = new Texture[allReflectionProbes.Length];
		
		for(int i = 0; i < allReflectionProbes.Length; i++)
		{
			CurrentReflections[i] = allReflectionProbes[i].bakedTexture;
			
			// Important: Assign new reflection file names from the current reflections name
			NewReflections[i] = Resources.Load
				(lightmapPath + lightmaps[setToThis] + "/" + CurrentReflections[i].name) as Texture;
			
			// Custom mode is required for customBakedTexture to be used.
			allReflectionProbes[i].mode = UnityEngine.Rendering.ReflectionProbeMode.Custom;
			
			// After the first call the probes are in Custom mode, and later calls read names from
			// bakedTexture, not from the replaced texture.
			allReflectionProbes[i].customBakedTexture = NewReflections[i];

		}
	}
	
}
