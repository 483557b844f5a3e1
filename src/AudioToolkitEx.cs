/*
 * Keeps one AudioSource per clip name on its own object, made on the first play and reused after
 * that. Stop, StopAll and StopBGM only stop sources that Play has made.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the scene's clips by name, one AudioSource a name. Names beginning "BGM" loop.
/// </summary>
public class AudioToolkitEx : iGoSingleTone<AudioToolkitEx>
{
	public List<AudioClip> Clips;

	private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

	public void Play(string name)
	{
		AudioClip clip = Clips.Find(c => c != null && c.name == name);
		if(clip == null)
		{
			Debug.LogWarning("Not Find AudioClip:" + name);
			return;
		}

		AudioSource source;
		// A source destroyed since its last use compares equal to null and is replaced.
		if(!sources.TryGetValue(name, out source) || source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			sources[name] = source;
		}
		source.clip = clip;
		source.loop = name.StartsWith("BGM");
		source.Play();
	}

	public void Stop(string name)
	{
		AudioSource source;
		if(sources.TryGetValue(name, out source) && source != null)
		{
			source.Stop();
		}
	}

	public void StopAll()
	{
		// Stop leaves the dictionary unchanged, so looping over its keys here is allowed.
		foreach(string name in sources.Keys)
		{
			Stop(name);
		}
	}

	public void StopBGM()
	{
		foreach(string name in sources.Keys)
		{
			if(name.StartsWith("BGM"))
			{
				Stop(name);
			}
		}
	}
}
