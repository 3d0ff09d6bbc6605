// Stand-in for the Unity engine's audio and animation components: they hold their values and play nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		bool _playing;
		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public float speed = 1, normalizedTime;
	}

	// Enumerates its states, one per added clip.
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> _states = new List<AnimationState>();
		public void AddClip(AnimationClip clip, string newName) { _states.Add(new AnimationState { name = newName }); }
		public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }
	}
}
