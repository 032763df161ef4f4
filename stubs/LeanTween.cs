// Small working replacement for the LeanTween tween library, written from MainMenu's calls: moveX,
// moveY and scaleY with an ease and a delay, run on the frame clock by the host's call to update.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType {
    linear,
    easeOutQuad,
    easeOutSine
}

public class LTDescr {
    internal Func<float> get;
    internal Action<float> set;
    internal float from;
    internal float to;
    internal float time;
    internal float delay;
    internal float elapsed;
    internal bool started;
    internal LeanTweenType ease;

    public LTDescr setEase(LeanTweenType ease) {
        this.ease = ease;
        return this;
    }

    public LTDescr setDelay(float delay) {
        this.delay = delay;
        return this;
    }

    /// <summary>
    /// Advances by deltaTime; true once the tween has ended exactly on its target.
    /// </summary>
    internal bool Step(float deltaTime) {
        elapsed += deltaTime;
        if (elapsed < delay) {
            return false;
        }
        if (!started) {
            started = true;
            from = get();
        }
        float t = Math.Min(1, (elapsed - delay) / time);
        if (ease == LeanTweenType.easeOutQuad) {
            t = 1 - (1 - t) * (1 - t);
        } else if (ease == LeanTweenType.easeOutSine) {
            t = (float)Math.Sin(t * Math.PI / 2);
        }
        set(elapsed - delay >= time ? to : from + (to - from) * t);
        return elapsed - delay >= time;
    }
}

public static class LeanTween {
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveX(GameObject go, float to, float time) {
        Transform t = go.transform;
        return Add(() => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), to, time);
    }

    public static LTDescr moveY(GameObject go, float to, float time) {
        Transform t = go.transform;
        return Add(() => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), to, time);
    }

    public static LTDescr scaleY(GameObject go, float to, float time) {
        Transform t = go.transform;
        return Add(() => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), to, time);
    }

    /// <summary>
    /// Runs every tween one frame on; called by the host after each Update.
    /// </summary>
    public static void update() {
        tweens.RemoveAll(tween => tween.Step(Time.deltaTime));
    }

    public static void reset() {
        tweens.Clear();
    }

    private static LTDescr Add(Func<float> get, Action<float> set, float to, float time) {
        LTDescr tween = new LTDescr { get = get, set = set, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }
}
