/*
 * Click handler that opens a fixed web page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchURL : MonoBehaviour {

	public void OnClick()
	{
        Application.OpenURL("https://www.google.com/get/cardboard/get-cardboard.html");
	}
}
