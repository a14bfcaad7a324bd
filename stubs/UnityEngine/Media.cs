// Stands in for the engine's animation and audio: Animator plays a blank clip per trigger (and its
// default clip "" when it becomes active or enabled) that ends Engine.clipLength later and reports
// the end to Engine.onAnimationEnd; AudioSource keeps its playing state on simulated time.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		string m_clip;
		float m_left;

		public void SetTrigger(string name)
		{
			m_clip = name;
			m_left = Engine.clipLength;
		}

		void OnEnable()
		{
			if (m_clip == null) SetTrigger("");
		}

		void OnDisable()
		{
			if (!gameObject.activeInHierarchy) m_clip = null;
		}

		void Update()
		{
			if (m_clip == null) return;
			m_left -= Time.deltaTime;
			if (m_left > 0.0001f) return;
			string clip = m_clip;
			m_clip = null;
			if (Engine.onAnimationEnd != null) Engine.onAnimationEnd(this, clip);
		}
	}

	public class AudioClip : Object
	{
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		double m_end = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return m_end > Engine.s_time; } }

		public void Play() { m_end = clip == null ? -1 : (loop ? double.MaxValue : Engine.s_time + clip.length); }
		public void Stop() { m_end = -1; }
		public void PlayOneShot(AudioClip one_shot) { if (one_shot != null) m_end = System.Math.Max(m_end, Engine.s_time + one_shot.length); }
	}
}
