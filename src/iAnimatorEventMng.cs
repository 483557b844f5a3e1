/*
 * Watches Animator state changes on a child object and passes them on to its parent as sound,
 * camera, force and effect triggers. Each AnimatorEvent is keyed by clip name. Update polls layer
 * 0 and, whenever the state hash changes, runs Play_Event and Play_Fx in non-callback mode. That
 * mode acts at once, or, when AnimationEventCount or AnimationFxEventCount is above zero, leaves
 * the work to the NewEvent and FxEvent callbacks. Start captures the parent only when
 * UsingCallBackParent is set; without a parent, the messages and force are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimatorEvent
{
	public string name = string.Empty;
	public string AudioClip  = string.Empty;
	public Vector3 EffectOffSet  = Vector3.zero;
    public Vector3 EffectRotate = Vector3.zero;
	public GameObject EffectPrefab =  null;
	public GameObject ReferenceDummy = null;
    public SimulationSpace SimulationSpace;
    public float EffectScaler;
    public float StepAddForce = 0.0f;
    public float AttackAddForce = 0.0f;
    public float EffectLifeTime = 3.0f;
    public float EffectDelayTime = 0.0f;
    public float EffectFireSpeed = 1.0f;
	public float Evnet_Range; 
	public float Event_Angle; 
    public bool  CameraEventForHitEvent  = false; 
    public float CameraEventZoomDistance; 
	public float CameraEventShakeDistance;
	public float CameraEventZoomTime;
	public float CameraEventProduct;

    public int SKILL_ID = 0;
    public int AnimationEventCount   = 0;
    public int AnimationFxEventCount = 0;


	//제어를 위해서 가지고 있음
	private static string oldSound = string.Empty;

	public void StopSoundEvent()
	{
		if(iGoSingleTone<AudioToolkitEx>.Instance != null && false == string.IsNullOrEmpty(oldSound))
			iGoSingleTone<AudioToolkitEx>.Instance.Stop(oldSound);
	}
	
	public void DoSoundEvent()
	{
		if(iGoSingleTone<AudioToolkitEx>.Instance != null && false == string.IsNullOrEmpty(AudioClip))
		{
			iGoSingleTone<AudioToolkitEx>.Instance.Play(AudioClip);
			
			oldSound = AudioClip;
		}
	}
}

[RequireComponent(typeof(Animator))]
public class iAnimatorEventMng : MonoBehaviour 
{
	private Animator animator;

	//무조건 나의 상위 부모가 이벤트 처리한다.
	private GameObject parent = null;
	public bool UsingCallBackParent = false;

    public List<AnimationClip> AnimationClipList;
	public List<AnimatorEvent> AnimatorEventList;

    private AnimatorEvent current_animator_event;
	public AnimatorEvent CurrentAnimatorEvent
	{
        get { return current_animator_event; }
    }

	private List<Vector3> listEffectPos = new List<Vector3>();
	/// <summary>
	/// Starts at -1 so the first non-zero state hash counts as a change.
	/// </summary>
	private int oldStateAnimator = -1;
	
	public Animator anim
	{
		get { return animator; }
	}
	
	void Awake()
	{
		if(null == AnimatorEventList)
		{
			AnimatorEventList = new List<AnimatorEvent>();
		}

		animator = GetComponent<Animator>(); 
	}
	
	void Start()
	{
		if(null == AnimationClipList || AnimationClipList.Count == 0)
		{
			Debug.LogError("Not Define AnimationClipList");
			return;
		}

		// Reached only when AnimationClipList is non-empty; the early return above leaves parent
		// null even when UsingCallBackParent is set.
		if(UsingCallBackParent)
		{
			if(null != transform.parent)
			{
				parent = transform.parent.gameObject;
			}
			else
			{
				Debug.LogError("UsingCallBackParent Not Find Parent Object");
			}
		}
	}

    /// <summary>
    /// When this object is destroyed while a listed clip is active, stops the last sound played
    /// through AnimatorEvent.
    /// </summary>
    void OnDestroy()
    {
        AnimationClip clip = GetCurrentPlayingClip();

        if(null != clip && null != AnimatorEventList)
        {
            AnimatorEvent _event = AnimatorEventList.Find(
            delegate(AnimatorEvent rhs)
            {
                return rhs.name.Equals(clip.name);
            });

            if(_event != null)
            {
                _event.StopSoundEvent();
            }
        }
    }
	
	/// <summary>
	/// Returns the first listed clip whose name matches the layer-0 state, so Animator states must
	/// be named after their clips; null entries are skipped, and no match returns null.
	/// </summary>
	public AnimationClip GetCurrentPlayingClip()
	{
		if(null == animator)
		{
			return null;
		}

		foreach(AnimationClip clip in AnimationClipList)
		{
			if(null == clip)
			{
				continue;
			}
			
			AnimatorStateInfo aniState	= animator.GetCurrentAnimatorStateInfo(0);
			if( aniState.IsName( clip.name ) )
			{
				return clip;
			}
		}
		return null;
	}

	void Update () 
	{
		if(!animator)
		{
			return;
		}
		
		AnimatorStateInfo aniState	= animator.GetCurrentAnimatorStateInfo(0);
		// A hash of 0 is ignored, and comparing against the stored hash makes the handlers run
		// once per state change rather than every frame.
		if(aniState.nameHash != 0 && aniState.nameHash != oldStateAnimator)
		{
			oldStateAnimator = aniState.nameHash;
			Play_Event(false);
			Play_Fx(false);
		}
	}

	/// <summary>
	/// With bCallbackEvent false (a state change), sends ChangeAnimation to the parent and triggers
	/// camera shake and zoom unless those are tied to the hit. It then either applies StepAddForce
	/// and stops, when the clip has animation events, or plays the sound right away. With true
	/// (from NewEvent), it plays the sound and sends EventAnimation plus any hit-tied camera
	/// effects; a clip with no events logs an error instead.
	/// </summary>
	void Play_Event(bool bCallbackEvent)
	{
		AnimationClip clip = GetCurrentPlayingClip();
		
		if(null != clip)
		{
			AnimatorEvent _event = AnimatorEventList.Find(
			delegate(AnimatorEvent rhs)
			{
				return rhs.name.Equals(clip.name);
			});
			
			if(_event != null)
			{
                current_animator_event = _event;
                if(false == bCallbackEvent)
                {
                    if(parent != null)
                        parent.SendMessage("ChangeAnimation", clip.name);
                }

                if(false == bCallbackEvent)
                {
                    if(!_event.CameraEventForHitEvent)
                    {
				
                        if(null != parent)
                        {
                            // Camera messages go out only when a parent exists;
                            // DontRequireReceiver lets a camera without Shake or Zoom handlers
                            // ignore them.
                            Camera.main.gameObject.SendMessage("Shake", _event, SendMessageOptions.DontRequireReceiver);
                            Camera.main.gameObject.SendMessage("Zoom", _event, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }

				if(false == bCallbackEvent)
				{
					if(_event.AnimationEventCount > 0)
					{
                        if (null != parent && _event.StepAddForce != 0.0f)
						{
							if(parent.rigidbody != null && false == bCallbackEvent)
							{
								// An impulse along this object's forward direction pushes the
								// parent's rigidbody.
								parent.rigidbody.AddForce(transform.forward * _event.StepAddForce,ForceMode.Impulse);
							}
							else
							{
								Debug.LogWarning("not found parent rigidbody!!! parent === " + parent);
							}
						}
						// Returning here leaves the sound to the callback, so it is not played
						// twice.
						return;
					}
				}

				if(bCallbackEvent && _event.AnimationEventCount == 0)
				{
					Debug.LogError("Check Ianimator ReImport:" + this.gameObject.name);
					return;
				}

				// Stopping first keeps only one event sound playing at a time.
				_event.StopSoundEvent();
				_event.DoSoundEvent();
				if(bCallbackEvent)
				{
					if(null != parent)
					{
						parent.SendMessage("EventAnimation",clip.name);
					
						if(_event.CameraEventForHitEvent)
						{
							Camera.main.gameObject.SendMessage("Shake", _event, SendMessageOptions.DontRequireReceiver);
							Camera.main.gameObject.SendMessage("Zoom", _event, SendMessageOptions.DontRequireReceiver);
						}
					}
				}

			}
		}
	}
	
	/// <summary>
	/// Effects follow the same split: with no FX events, FxEventAnimation is sent at the state
	/// change when a prefab is set; with FX events, the state change only records the event.
	/// </summary>
	void Play_Fx(bool bCallbackEvent)
	{
		AnimationClip clip = GetCurrentPlayingClip();
		
		if(null != clip)
		{
			AnimatorEvent _event = AnimatorEventList.Find(
			delegate(AnimatorEvent rhs)
			{
				return rhs.name.Equals(clip.name);
			});

            if (_event != null)
            {				
				current_animator_event = _event;
				//Call Back
				if(false == bCallbackEvent)
				{
					//콜백 지정되지 않았을경우 이곳에서 처리해준다.
					if (_event.AnimationFxEventCount == 0)
					{
						if(null != _event.EffectPrefab && null != parent)
						{
							parent.SendMessage("FxEventAnimation");
						}
					}
				}
				
				if(false == bCallbackEvent)
				{
					if(_event.AnimationFxEventCount > 0)
					{
						return;
					}
				}
				
				if(bCallbackEvent && _event.AnimationFxEventCount == 0)
				{
					Debug.LogError("Check Ianimator ReImport:" + this.gameObject.name+":"+clip.name);
					return;
				}

				if(bCallbackEvent)
				{
					if(null != parent && null != _event.EffectPrefab)
						parent.SendMessage("FxEventAnimation");
				}
			}
		}		
	}
	
	//Callback
	void NewEvent()
	{
		Play_Event(true);
	}
	
	/// <summary>
	/// Calls PlayFX directly rather than Play_Fx(true), using the event recorded at the last state
	/// change.
	/// </summary>
	void FxEvent() 
	{
		PlayFX();
	}

	
	/// <summary>
	/// Plays the named state on the Animator; the next Update then sees the hash change and fires
	/// that state's events.
	/// </summary>
	public void PushAnimatorPlayButton(string _clipName)
	{
		if(animator != null)
		{
			animator.Play(_clipName);
			return;
		}

	}
	
	/// <summary>
	/// Spawns CurrentAnimatorEvent's prefab through EffectSingleton, passing the event's effect
	/// fields and this object's parent transform; nothing happens until an event has been matched.
	/// </summary>
	public void PlayFX()
	{
		if(null != EffectSingleton.Instance && null != CurrentAnimatorEvent)
		{
			EffectSingleton.Instance.EffectPlay(CurrentAnimatorEvent.EffectPrefab, 
												CurrentAnimatorEvent.ReferenceDummy,
												CurrentAnimatorEvent.EffectOffSet,
												CurrentAnimatorEvent.EffectLifeTime,
												CurrentAnimatorEvent.EffectScaler,
												CurrentAnimatorEvent.SimulationSpace,
                                                CurrentAnimatorEvent.EffectRotate,
                                                CurrentAnimatorEvent.EffectFireSpeed,
                                                this.transform.parent);
		}
	}
}
