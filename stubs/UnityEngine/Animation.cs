// Stand-in for the Unity 4 engine: Animation with named clips of a given length (time only, nothing is animated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal string m_Name;
		internal float m_Length;
		internal float m_Time;
		internal float m_Speed = 1f;
		internal bool m_Playing;

		internal AnimationState(string name, float length) { m_Name = name; m_Length = length; }

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		internal AnimationState Copy()
		{
			AnimationState s = new AnimationState(m_Name, m_Length);
			s.m_Speed = m_Speed;
			return s;
		}
	}

	public sealed class Animation : Behaviour
	{
		internal List<AnimationState> m_States = new List<AnimationState>();
		internal string m_DefaultClip;

		Animation() { }

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_States)
				{
					if (s.m_Name == name) return s;
				}
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States)
				{
					if (s.m_Playing) return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.m_Playing; }

		internal void AddClip(string name, float length)
		{
			AnimationState s = this[name];
			if (s == null) m_States.Add(new AnimationState(name, length));
			else s.m_Length = length;
			if (m_DefaultClip == null) m_DefaultClip = name;
		}

		public bool Play()
		{
			if (m_DefaultClip == null) return false;
			return Play(m_DefaultClip);
		}

		// Stops the other clips; a clip that is already playing is not rewound (Unity's rule).
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			if (!m_Enabled || m_GameObject == null || !m_GameObject.activeInHierarchy) return false;
			// Clips have no layers here, so every other playing clip is stopped and rewound.
			// Unity's default play mode stops only the clips in the same layer.
			foreach (AnimationState s in m_States)
			{
				if (s != state && s.m_Playing) { s.m_Playing = false; s.m_Time = 0f; }
			}
			if (!state.m_Playing)
			{
				if (state.m_Speed < 0f && state.m_Time <= 0f) state.m_Time = state.m_Length;
				if (state.m_Speed >= 0f && state.m_Time >= state.m_Length && state.m_Length > 0f) state.m_Time = 0f;
			}
			state.m_Playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States)
			{
				s.m_Playing = false;
				s.m_Time = 0f;
			}
		}

		internal override void Tick(float dt)
		{
			foreach (AnimationState s in m_States)
			{
				if (!s.m_Playing) continue;
				s.m_Time += dt * s.m_Speed;
				bool past = s.m_Speed >= 0f ? s.m_Time >= s.m_Length : s.m_Time <= 0f;
				if (past) { s.m_Playing = false; s.m_Time = 0f; }
			}
		}

		internal override void EngineEnable()
		{
			if (m_DefaultClip != null) Play();
		}

		internal override void EngineDisable() { Stop(); }

		internal override void AfterClone(Component source)
		{
			m_States = new List<AnimationState>();
			foreach (AnimationState s in ((Animation)source).m_States) m_States.Add(s.Copy());
		}
	}
}
