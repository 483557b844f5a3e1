/*
 * Copies the names of a SkinnedMeshRenderer's bones, in bone order, into a new public list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshInfo : MonoBehaviour 
{
	public List<string> bonesName = null;

	public void ImportBonesName(SkinnedMeshRenderer smr)
	{
		if(smr == null)
		{
			Debug.LogError("Not Find Component SkinnedMeshRenderer");
			return;
		}
		bonesName = new List<string>();
		foreach(Transform t in smr.bones)
		{
			if(t == null)
			{
				Debug.LogError("Not Find Bone Data:" + name);
				// On a null bone the list keeps only the names read before it.
				return;
			}
			bonesName.Add(t.name);
		}
	}
}
