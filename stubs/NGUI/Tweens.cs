// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale) and SpringPanel. Each is a
// behaviour that moves its value towards the end a little every frame of the player loop, and
// turns itself off when there.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;

    /// <summary>How far the tween is, from 0 (start) to 1 (end).</summary>
    public float tweenFactor;

    private float direction = 1f;

    public void PlayForward() { Play(1f); }

    public void PlayReverse() { Play(-1f); }

    public void ResetToBeginning() { tweenFactor = direction > 0 ? 0f : 1f; Sample(tweenFactor); }

    private void Play(float dir)
    {
        direction = dir;
        enabled = true;
    }

    private void Update()
    {
        tweenFactor = duration > 0f ? Mathf.Clamp01(tweenFactor + direction * Time.deltaTime / duration) : (direction > 0 ? 1f : 0f);
        Sample(tweenFactor);
        if (direction > 0 ? tweenFactor >= 1f : tweenFactor <= 0f) enabled = false;
    }

    protected abstract void Sample(float factor);

    /// <summary>Gets or adds the tween on the object and plays it forward from the start.</summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.tweenFactor = 0f;
        tween.direction = 1f;
        tween.enabled = true;
        if (duration <= 0f) { tween.Sample(1f); tween.tweenFactor = 1f; tween.enabled = false; }
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var from = go.transform.localPosition;
        var tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = from;
        tween.to = pos;
        return Begin<TweenPosition>(go, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var from = go.transform.localScale;
        var tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.from = from;
        tween.to = scale;
        return Begin<TweenScale>(go, duration);
    }
}

/// <summary>Springs a panel's local position to a target, faster for a larger strength.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    private void Update()
    {
        // NGUI's spring: each millisecond closes strength/1000 of the gap left.
        int ms = Mathf.RoundToInt(Math.Min(Time.deltaTime, 1f) * 1000f);
        float step = 1f - (float)Math.Pow(1f - Math.Min(0.001f * strength, 1f), ms);
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, step);
        if ((transform.localPosition - target).magnitude < 0.1f)
        {
            transform.localPosition = target;
            enabled = false;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
