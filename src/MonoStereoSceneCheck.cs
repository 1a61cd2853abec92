/*
 * When no Player-tagged object exists, switches off either the mono camera or both stereo cameras
 * according to DataManager.StereoMode.
 */
using UnityEngine;

public class MonoStereoSceneCheck : MonoBehaviour {

    private Camera monoCam;
    private Camera[] stereoCam = new Camera[2];

	void Start () {
        if (GameObject.FindGameObjectWithTag("Player") == null)
        {
            monoCam = GameObject.FindGameObjectWithTag("MonoController").GetComponent<Camera>();
            GameObject[] stereoCamObjs = GameObject.FindGameObjectsWithTag("StereoController");
            // Needs at least two StereoController objects; the pair is always enabled or disabled
            // together, so their order does not matter.
            stereoCam[0] = stereoCamObjs[0].GetComponent<Camera>();
            stereoCam[1] = stereoCamObjs[1].GetComponent<Camera>();
            if (GameObject.Find("DataManager").GetComponent<DataManager>().StereoMode) {
                monoCam.enabled = false;
            }
            else
            {
                stereoCam[0].enabled = false;
                stereoCam[1].enabled = false;
            }
        }

	}
}
