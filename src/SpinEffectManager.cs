/*
 * Spawns homing effects that travel from goFrom toward goTo. CreateEffect starts a coroutine that
 * spawns the first FX prefab a given number of times, 0.12 seconds apart. Each instance that
 * carries EffectSettings gets goTo as its target, and every instance is destroyed after 1.4
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpinEffectManager : iGoSingleTone<SpinEffectManager>
{
    public bool IsOnCreate = false;
    public GameObject goFrom;
    public GameObject goTo;
    public GameObject[] FXPrefabs;

    void Start()
    {
        if (IsOnCreate)
        {
            CreateEffect();
        }
    }

    public void CreateEffect()
    {
        StartCoroutine(_CreateEffect(1));
    }

    public void CreateEffect(int nCount)
    {
        StartCoroutine(_CreateEffect(nCount));
    }

    public IEnumerator _CreateEffect(int nCount)
    {
        // A count of 3 spawns at 0, 0.12 and 0.24 seconds; zero or a negative count spawns
        // nothing.
        while (nCount > 0)
        {
            nCount--;
            InstanceEffect(0, goFrom.transform.position);
            yield return new WaitForSeconds(0.12f);
        }
    }

	void InstanceEffect (int idx, Vector3 pos)
	{    
        GameObject effectToSpawn = FXPrefabs[idx];
        if (effectToSpawn == null)
        {
            return;
        }

		GameObject effect = Instantiate(effectToSpawn) as GameObject;		
		// The prefab's own position is kept as an offset from the spawn point.
		effect.transform.position = effect.transform.localPosition + pos;
        effect.transform.rotation = effectToSpawn.transform.rotation;

        EffectSettings effectSettings = effect.GetComponent<EffectSettings>();
        if (effectSettings != null)
        {
            effectSettings.Target = goTo;
            effectSettings.IsHomingMove = true;

            effectSettings.EffectDeactivated += effectSettings_EffectDeactivated;

            // Only effects with EffectSettings are parented under this object and subscribed to
            // the deactivation log.
            effect.transform.parent = this.transform;
        }

        Destroy(effect, 1.4f);
	}

    public void effectSettings_EffectDeactivated(object sender, EventArgs e)
    {
        Debug.Log("Callback");
    }
}
