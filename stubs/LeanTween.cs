// Replacement for the LeanTween library, written from its callers in src/ (OAlphaAnimation, OGCrossSellPrefabScript, OGRateUsTutorialController): tweens advance with the stand-in engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeInSine, easeOutSine, easeInOutSine, easeOutBounce }

/// <summary>One tween: from the value its object holds when it first advances, to its target over its time, eased.</summary>
public class LTDescr
{
	readonly GameObject m_gameObject;
	readonly float m_time;
	readonly int m_startFrame;
	readonly Func<Action<float>> m_begin;
	Action<float> m_apply;
	double m_passed;
	LeanTweenType m_ease = LeanTweenType.linear;

	internal LTDescr(GameObject gameObject, float time, Func<Action<float>> begin)
	{
		m_gameObject = gameObject;
		m_time = time;
		m_begin = begin;
		m_startFrame = EngineHost.frameCount;
	}

	public LTDescr setEase(LeanTweenType ease)
	{
		m_ease = ease;
		return this;
	}

	/// <summary>Advances by dt; false once it has reached its target or its object is gone.</summary>
	internal bool Advance(float dt)
	{
		if (m_gameObject == null) return false;
		if (EngineHost.frameCount == m_startFrame) return true;
		if (m_apply == null) m_apply = m_begin();
		m_passed += dt;
		bool done = m_passed >= m_time - 1e-6;
		m_apply(done ? 1f : LeanTween.Ease(m_ease, (float)(m_passed / m_time)));
		return !done;
	}
}

public static class LeanTween
{
	static LeanTweenRunner s_runner;

	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, time, delegate {
			List<Action<float>> sets = new List<Action<float>>();
			foreach (SpriteRenderer r in gameObject.GetComponents<SpriteRenderer>())
			{
				float from = r.color.a;
				sets.Add(t => r.color = WithAlpha(r.color, Lerp(from, to, t)));
			}
			foreach (TextMesh m in gameObject.GetComponents<TextMesh>())
			{
				float from = m.color.a;
				sets.Add(t => m.color = WithAlpha(m.color, Lerp(from, to, t)));
			}
			foreach (Graphic g in gameObject.GetComponents<Graphic>())
			{
				float from = g.color.a;
				sets.Add(t => g.color = WithAlpha(g.color, Lerp(from, to, t)));
			}
			return t => sets.ForEach(set => set(t));
		});
	}

	public static LTDescr value(GameObject gameObject, Action<float, object> callback, float from, float to, float time)
	{
		return Add(gameObject, time, () => t => callback(Lerp(from, to, t), null));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, time, delegate {
			Vector3 from = gameObject.transform.localScale;
			return t => gameObject.transform.localScale = t == 1f ? to : Vector3.Lerp(from, to, t);
		});
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, time, delegate {
			Vector3 from = gameObject.transform.localPosition;
			return t => gameObject.transform.localPosition = t == 1f ? to : Vector3.Lerp(from, to, t);
		});
	}

	static LTDescr Add(GameObject gameObject, float time, Func<Action<float>> begin)
	{
		if (s_runner == null) s_runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
		LTDescr tween = new LTDescr(gameObject, time, begin);
		s_runner.m_tweens.Add(tween);
		return tween;
	}

	static float Lerp(float from, float to, float t) { return t == 1f ? to : from + (to - from) * t; }

	static Color WithAlpha(Color color, float a)
	{
		color.a = a;
		return color;
	}

	/// <summary>Penner's easing of the ratio t (0..1).</summary>
	internal static float Ease(LeanTweenType ease, float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case LeanTweenType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
				if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default: return t;
		}
	}
}

/// <summary>The hidden object that advances the tweens each frame; EngineHost.Reset destroys it with its tweens, and the next tween makes a new one.</summary>
class LeanTweenRunner : MonoBehaviour
{
	internal readonly List<LTDescr> m_tweens = new List<LTDescr>();

	void Update()
	{
		foreach (LTDescr tween in m_tweens.ToArray())
		{
			if (!tween.Advance(Time.deltaTime)) m_tweens.Remove(tween);
		}
	}
}
