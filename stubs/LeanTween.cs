// A small working replacement for the LeanTween tween library, written from its callers in src/: tweens
// advance each frame by Time.deltaTime, after an optional delay, linear unless an ease is set, and call
// their completion once they end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutExpo
}

public class LTDescr
{
    internal UnityEngine.Object target;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal float time;
    internal float delay;
    internal float passed;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    internal float Eased(float t)
    {
        if (ease != LeanTweenType.easeInOutExpo || t <= 0 || t >= 1)
        {
            return t;
        }
        return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : 1 - (float)Math.Pow(2, 10 - 20 * t) / 2;
    }
}

public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    // begin runs when the delay is over; it reads the start value and returns the setter for a ratio 0..1.
    static LTDescr Add(UnityEngine.Object target, float time, Func<Action<float>> begin)
    {
        LTDescr tween = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup, time, () =>
        {
            float from = canvasGroup.alpha;
            return t => canvasGroup.alpha = from + (to - from) * t;
        });
    }

    /// <summary>
    /// This stub tweens localPosition, whereas LeanTween's RectTransform overload of move tweens
    /// anchoredPosition3D.
    /// </summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, time, () =>
        {
            Vector3 from = rectTrans.localPosition;
            return t => rectTrans.localPosition = Vector3.Lerp(from, to, t);
        });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Vector3 from = gameObject.transform.position;
            return t => gameObject.transform.position = Vector3.Lerp(from, to, t);
        });
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, time, () =>
        {
            Vector3 from = gameObject.transform.localRotation.eulerAngles;
            return t => gameObject.transform.localRotation = Quaternion.Euler(from.x, from.y + (to - from.y) * t, from.z);
        });
    }

    public static void cancelAll()
    {
        tweens.Clear();
    }

    /// <summary>
    /// Advance belongs only to this stub: tweens move only when it is called, instead of from
    /// LeanTween's own update loop.
    /// </summary>
    internal static void Advance()
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            if (!tweens.Contains(tween))
            {
                continue;
            }
            if (!tween.target)
            {
                tweens.Remove(tween);
                continue;
            }
            float step = Time.deltaTime;
            if (tween.delay > 0)
            {
                float wait = Math.Min(step, tween.delay);
                tween.delay -= wait;
                step -= wait;
                if (tween.delay > 0)
                {
                    continue;
                }
            }
            if (tween.apply == null)
            {
                tween.apply = tween.begin();
            }
            tween.passed += step;
            float ratio = tween.time <= 0 ? 1 : Math.Min(1, tween.passed / tween.time);
            tween.apply(tween.Eased(ratio));
            if (ratio >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
