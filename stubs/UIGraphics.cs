// Stands in for the engine's UI graphics (UnityEngine.UI.Graphic, Text, Image). Text is the
// player's screen here: when a frame is drawn, each shown Text whose text differs from what it last showed prints
// "[<object name>] <text>" to the console.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		// CrossFadeAlpha tween of color.a.
		bool m_Fading;
		float m_FadeFrom;
		float m_FadeTo;
		float m_FadeDuration;
		float m_FadeElapsed;
		bool m_FadeIgnoreTimeScale;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>Moves color.a to alpha over duration seconds (at once when duration &lt;= 0).</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (duration <= 0f)
			{
				m_Fading = false;
				SetAlpha(alpha);
				return;
			}
			m_Fading = true;
			m_FadeFrom = m_Color.a;
			m_FadeTo = alpha;
			m_FadeDuration = duration;
			m_FadeElapsed = 0f;
			m_FadeIgnoreTimeScale = ignoreTimeScale;
		}

		void SetAlpha(float alpha)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		void Update()
		{
			if (!m_Fading)
				return;
			m_FadeElapsed += m_FadeIgnoreTimeScale ? Engine.frameTime : Time.deltaTime;
			float t = Math.Min(m_FadeElapsed / m_FadeDuration, 1f);
			SetAlpha(m_FadeFrom + (m_FadeTo - m_FadeFrom) * t);
			if (t >= 1f)
				m_Fading = false;
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		// What this Text last put on the console ("" when it last showed nothing).
		string m_Printed = "";

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text)
					return;
				m_Text = v;
				s_Changed.Add(this);
			}
		}

		// The screen is drawn once a frame: a shown text prints when it differs from what it last showed.
		static readonly List<Text> s_Changed = new List<Text>();

		static Text()
		{
			Engine.OnReset += () => s_Changed.Clear();
			Engine.OnRender += () =>
			{
				Text[] changed = s_Changed.ToArray();
				s_Changed.Clear();
				foreach (Text t in changed)
				{
					if (t == null || !t.gameObject.activeInHierarchy || t.m_Text == t.m_Printed)
						continue;
					t.m_Printed = t.m_Text;
					if (t.m_Text.Length > 0)
						Console.WriteLine("[" + t.gameObject.name + "] " + t.m_Text);
				}
			};
		}

		public override void EngineActiveChanged(bool active)
		{
			base.EngineActiveChanged(active);
			if (!active)
				m_Printed = "";
			else
				s_Changed.Add(this);
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;

		[SerializeField] float m_FillAmount = 1f;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
		}
	}
}
