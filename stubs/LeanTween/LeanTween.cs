// Stand-in for the LeanTween tweening library: linear tweens of position, rotation, scale and colours, stepped each frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    /// <summary>
    /// The list grows without limit here, while LeanTween keeps its tweens in a fixed pool sized by
    /// LeanTween.init and logs an error once that pool is full.
    /// </summary>
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static bool hooked;

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        if (renderer == null)
        {
            return Add(gameObject, time, null);
        }
        Material material = renderer.material;
        float from = material.color.a;
        return Add(renderer, time, t =>
        {
            Color c = material.color;
            c.a = Lerp(from, to, t);
            material.color = c;
        });
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        return GraphicAlpha(rectTransform, rectTransform.GetComponent<Graphic>(), to, time);
    }

    public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
    {
        return GraphicAlpha(rectTransform, rectTransform.GetComponent<Text>(), to, time);
    }

    public static LTDescr color(RectTransform rectTransform, Color to, float time)
    {
        return GraphicColor(rectTransform, rectTransform.GetComponent<Graphic>(), to, time);
    }

    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        return GraphicColor(rectTransform, rectTransform.GetComponent<Text>(), to, time);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return MoveLocal(gameObject, 0, to, time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return MoveLocal(gameObject, 1, to, time);
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        return MoveLocal(gameObject, 2, to, time);
    }

    static LTDescr MoveLocal(GameObject gameObject, int axis, float to, float time)
    {
        Transform transform = gameObject.transform;
        float from = transform.localPosition[axis];
        return Add(gameObject, time, t =>
        {
            Vector3 p = transform.localPosition;
            p[axis] = Lerp(from, to, t);
            transform.localPosition = p;
        });
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.localEulerAngles;
        return Add(gameObject, time, t => transform.localEulerAngles = Lerp(from, to, t));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = transform.localScale;
        return Add(gameObject, time, t => transform.localScale = Lerp(from, to, t));
    }

    internal static void Remove(LTDescr tween)
    {
        tweens.Remove(tween);
    }

    private static LTDescr GraphicAlpha(RectTransform rectTransform, Graphic graphic, float to, float time)
    {
        if (graphic == null)
        {
            return Add(rectTransform, time, null);
        }
        float from = graphic.color.a;
        return Add(graphic, time, t =>
        {
            Color c = graphic.color;
            c.a = Lerp(from, to, t);
            graphic.color = c;
        });
    }

    private static LTDescr GraphicColor(RectTransform rectTransform, Graphic graphic, Color to, float time)
    {
        if (graphic == null)
        {
            return Add(rectTransform, time, null);
        }
        Color from = graphic.color;
        return Add(graphic, time, t => graphic.color = new Color(
            Lerp(from.r, to.r, t), Lerp(from.g, to.g, t), Lerp(from.b, to.b, t), Lerp(from.a, to.a, t)));
    }

    private static LTDescr Add(UnityEngine.Object target, float time, Action<float> apply)
    {
        if (!hooked)
        {
            Engine.Frame += Step;
            hooked = true;
        }
        LTDescr tween = new LTDescr(target, time, apply);
        tweens.Add(tween);
        return tween;
    }

    private static void Step()
    {
        if (tweens.Count == 0)
        {
            return;
        }
        float deltaTime = Time.deltaTime;
        // A snapshot: callbacks start and cancel tweens; new ones first step next frame.
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (tween.Advance(deltaTime))
            {
                tweens.Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }

    private static float Lerp(float from, float to, float t)
    {
        return from + (to - from) * t;
    }

    private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
    }
}

/// <summary>
/// Only setOnComplete and cancel are offered here, while LeanTween's LTDescr also has setters such
/// as setEase, setDelay and setLoopPingPong.
/// </summary>
public class LTDescr
{
    public Action onComplete;

    internal readonly UnityEngine.Object target;
    private readonly float time;
    private readonly Action<float> apply;
    private float elapsed;

    internal LTDescr(UnityEngine.Object target, float time, Action<float> apply)
    {
        this.target = target;
        this.time = time;
        this.apply = apply;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public void cancel()
    {
        LeanTween.Remove(this);
    }

    // Moves the tween on by deltaTime; true once it has reached its end.
    internal bool Advance(float deltaTime)
    {
        elapsed += deltaTime;
        float t = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
        if (apply != null)
        {
            apply(t);
        }
        return t >= 1f;
    }
}
