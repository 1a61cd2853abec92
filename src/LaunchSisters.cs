/*
 * Click handler that calls End on the GameManager's NextSceneLoad component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchSisters : MonoBehaviour {
	
	public void OnClick()
	{
		GameObject.Find("GameManager").GetComponent<NextSceneLoad>().End();
	}
}
