/*
 * Drives legacy Animation playback from a list of per-clip AnimationSet entries. On Awake the
 * manager finds the Animation in its children, turns off automatic playback and copies each
 * entry's speed and wrap mode onto the matching AnimationState. Play looks up an entry by name,
 * starts it with optional crossfade and sound, and remembers the returned state. The getters for
 * event times, move step, camera shake, camera zoom and the next combo name all read the entry
 * that matches that remembered state.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationSet
{
	public string name = string.Empty;
	public bool fade = false;
	public bool loop = false;
	public bool queue = false;
	public float speed = 1.0f;
	public float moveSpeed = 0.0f;
	public float CamShakeDistance = 0.0f;
	public float CamZoomDistance  = 0.0f;
	public string NextPlayAniName;
	public string AudioClip  = string.Empty;

	public float[] EventTime;

	/// <summary>
	/// Copies speed and loop onto the clip's state; it must run again after any speed change,
	/// because the state does not read this object.
	/// </summary>
	public void SetData(Animation ani)
	{
		AnimationState state;  
		if(null == (state = ani[name]))
		{
			Debug.LogError("Not Find Animation Clip:"+name);
			return;
		}
		
		state.speed = speed;
		if(loop)
		{
			state.wrapMode = WrapMode.Loop;
		}
		else
		{
			state.wrapMode = WrapMode.Once;
		}
	}
	
	public AnimationState Play(Animation ani)
	{
		if(null == ani)
		{
			Debug.LogError("Failed Pointer Play");
			return null;
		}

		AnimationState state = ani[name];

		if(null == state)
		{
			return null;
		}
		
		// Rewinding to 0 makes a queued entry restart from its first frame even when it is already
		// running.
		if(queue)
		{
			state.time = 0.0f;

		}
		
		// The sound plays only when the clip is not already playing, so calling Play every frame
		// does not retrigger it.
		if(false == ani.IsPlaying(state.name) && iGoSingleTone<AudioToolkitEx>.Instance != null && false == string.IsNullOrEmpty(AudioClip))
			iGoSingleTone<AudioToolkitEx>.Instance.Play(AudioClip);
		
		if(fade)
		{
			ani.CrossFade(state.name);
		}
		else
		{
			ani.Play(state.name);
		}   
		return state;
	}
}

public class iAnimationSetMng : MonoBehaviour 
{
	private Animation _animation;
	
    public List<AnimationSet> AniList;

	private AnimationState currentState;

	void Awake()
	{
		if(null == AniList)
		{
			AniList = new List<AnimationSet>();
		}

		if(null == (_animation = GetComponentInChildren<Animation>() ) )
		{
			Debug.LogError("Not Find Component Animation");
			Debug.Break();
			return;
		}
		
        // Culling based on renderers stops the animation from being sampled while the model is not
        // visible.
        _animation.playAutomatically = false;
        _animation.cullingType = AnimationCullingType.BasedOnRenderers;
	
		foreach(AnimationSet set in AniList)
		{
			set.SetData(_animation);
		}
	}

	public string GetName()
	{
		return _animation.name;
	}

	public Transform GetBipedRoot()
	{
		// Looks only for a direct child named Bip001 under the Animation's transform.
		if(null != _animation)
			return _animation.transform.FindChild("Bip001");
		return null;
	}

	public void ClearAniSet()
	{
		if(null == AniList)
		{
			return;
		}
		AniList.Clear();
	}

	/// <summary>
	/// The new entry keeps its default settings (speed 1, no loop), and SetData is not called for
	/// it here.
	/// </summary>
	public void AddAniSet(AnimationState state)
	{
		if(null == AniList)
		{
			AniList = new List<AnimationSet>();
		}

		AnimationSet set = new AnimationSet();
		set.name = state.name;
		AniList.Add(set);
	}

	/// <summary>
	/// Linear search by exact name; a miss logs the name as an error. Before any clip has played,
	/// GetCurAni returns an empty name, so the current-clip getters below log an error and fall
	/// back to 0 or null.
	/// </summary>
	public AnimationSet GetAniList(string name)
	{
		foreach(AnimationSet set in AniList)
		{
			if(true == name.Equals(set.name))
			{
				return set;
			}
		}

		Debug.LogError(name);
		return null;
	}

	public string GetCurAni()
	{
		if(null != currentState)
			return currentState.name;
		return string.Empty;
	}

	public bool IsEndOfFrame()
	{
		if(null == currentState)
		{
			return false;
		}
		return IsEndOfFrame(currentState.name);
	}

	/// <summary>
	/// True only when a non-looping entry exists for name, name is the remembered current state,
	/// and the Animation has stopped playing it; looping entries never report an end.
	/// </summary>
	public bool IsEndOfFrame(string name)
	{
		if(null == currentState)
		{
			return false;
		}

		AnimationSet set = GetAniList(name);
		if(null == set || true == set.loop)
		{
			return false;
		}

		if(false == currentState.name.Equals(name))
		{
			return false;
		}

		return _animation.IsPlaying( name ) == false;
	}

	public void Play(string name)
	{
		if(null == _animation)
		{
			Debug.LogError("Faild Pointer _animation");
			return;
		}

		AnimationSet set = GetAniList(name);
		if(set != null)
		{
			// A clip with no matching state makes set.Play return null, which clears the current
			// clip.
			currentState = set.Play(_animation);
		}
        else
        {
            Debug.LogError("Not Define Play() AniList:" + name);
        }
	}

	public bool IsPlay(string name)
	{
		if(null != currentState)
		{
			return currentState.name.Equals(name);
		}
		return false;
	}

	public float GetSpeed(string name)
	{
		AnimationSet set = GetAniList(name);
		if(null != set)
		{
			return set.speed;
		}
		return 0.0f;
	}

	/// <summary>
	/// Adds to the stored speed and reapplies it, e.g. 1.0 plus 0.5 leaves the state running at
	/// 1.5.
	/// </summary>
	public void AddSpeed(string name, float fSpeed)
	{
		AnimationSet set = GetAniList(name);
		if(null != set)
		{
			set.speed += fSpeed;
			set.SetData(_animation);
		}
	}

	public void SetSpeed(string name, float fSpeed)
	{
		AnimationSet set = GetAniList(name);
		if(null != set)
		{
			set.speed = fSpeed;
			set.SetData(_animation);
		}
	}

	public float[] GetEventTimes()
	{
		AnimationSet set = GetAniList(GetCurAni());
		return null != set ? set.EventTime : null;
	}

	public float GetMoveStep()
	{
		AnimationSet set = GetAniList(GetCurAni());
		if(null != set)
		{
			return set.moveSpeed;
		}
		return 0.0f;
	}

	public float GetCamShakeDistance()
	{
		AnimationSet set = GetAniList(GetCurAni());
		if(null != set)
		{
			return set.CamShakeDistance;
		}
		return 0.0f;
	}

	public float GetCamZoomDistance()
	{
		AnimationSet set = GetAniList(GetCurAni());
		if(null != set)
		{
			return set.CamZoomDistance;
		}
		return 0.0f;
	}

	/// <summary>
	/// Unlike GetAniList, a miss here returns false without logging anything.
	/// </summary>
	public bool HaveAni(string _name)
	{
		bool kReturn = false;
		
		AnimationSet kList = AniList.Find(
			delegate(AnimationSet rhs)
			{ 
				return rhs.name.Equals(_name);
			});
		
		if(null != kList)
		{
			kReturn = true;
		}
		return kReturn;
	}

	public string GetNextComboName()
	{
		string kCombo = string.Empty;
		AnimationSet kList = GetAniList(GetCurAni());
		if(kList != null)
		{
			kCombo = kList.NextPlayAniName;
		}
		return kCombo;
	}
}
