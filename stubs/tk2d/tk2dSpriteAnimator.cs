// Stand-in for 2D Toolkit's sprite animation: clips of blank frames, played frame by frame at their fps.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public string spriteName;
	public bool triggerEvent;
	public string eventInfo = "";
	public float eventFloat;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, LoopSection, Once, RandomLoop }

	public string name;
	public float fps = 30f;
	public tk2dSpriteAnimationFrame[] frames;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationFrame GetFrame(int index) { return frames[index]; }
}

// Holds the clips; the player fills them in (see PREFABS.md).
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return Array.Find(clips, c => c.name == name);
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public string defaultClipName;      // Play() plays it; none given: the library's first clip
	public bool playAutomatically;

	// Plain delegate fields, not events: the game assigns them with =.
	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public bool Playing { get; private set; }

	float time;      // in frames since the clip started
	int entered;     // frames entered so far (counting repeats of a loop)
	int playId;      // changes on every Play/Stop, so a handler that replays stops the old run

	protected void Start()
	{
		if (playAutomatically) Play();
	}

	public void Play()
	{
		if (string.IsNullOrEmpty(defaultClipName) && Library.clips.Length > 0) Play(Library.clips[0]);
		else Play(defaultClipName);
	}

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = Library == null ? null : Library.GetClipByName(name);
		if (clip == null) { Debug.LogWarning("tk2dSpriteAnimator " + this.name + ": no clip " + name); return; }
		Play(clip);
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		CurrentClip = clip;
		Playing = true;
		time = 0f;
		entered = 0;
		playId++;
		ShowFrame(0);
	}

	public void Stop()
	{
		Playing = false;
		playId++;
	}

	protected void Update()
	{
		if (!Playing) return;
		tk2dSpriteAnimationClip clip = CurrentClip;
		int count = clip.frames.Length;
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		time += Time.deltaTime * clip.fps;
		int last = once ? Math.Min((int)time, count - 1) : (int)time;
		int id = playId;
		// Enter every frame reached since the last update; an event handler may replay or stop.
		while (entered <= last)
		{
			int index = entered % count;
			entered++;
			ShowFrame(index);
			if (clip.frames[index].triggerEvent && AnimationEventTriggered != null)
			{
				AnimationEventTriggered(this, clip, index);
				if (id != playId) return;
			}
		}
		if (once && time >= count)
		{
			Playing = false;
			if (AnimationCompleted != null) AnimationCompleted(this, clip);
		}
	}

	void ShowFrame(int index)
	{
		string sprite = CurrentClip.frames[index].spriteName;
		tk2dBaseSprite target = GetComponent<tk2dBaseSprite>();
		if (sprite != null && target != null) target.SetSprite(sprite);
	}
}
