using UnityEngine;
using UnityEngine.UI;


public class PrefabUGUISpin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GameObject slotGO = (GameObject)Instantiate(Resources.Load("5ReelSlot2D"));
		// Turn off the prefab's own spin controls so only the Spin button drives it.
		slotGO.GetComponent<SlotSimpleGUI>().enabled = false;

		Button button = GUIMgr.ins.getButton("Spin");
		button.onClick.AddListener(()=>{
			Debug.Log("Spinning");
			slotGO.GetComponent<Slot>().spin(true);
		});
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
