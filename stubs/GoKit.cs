/*
 * Stand-in for the GoKit tween library: only the members the game calls. Tweens advance every
 * frame by Time.deltaTime, linearly, and set the named float field or property of their target;
 * a tween reads its start values when it starts, and its onComplete runs when it ends. A chain
 * plays its tweens one after another, as many times as its iterations say (-1 for endless),
 * PingPong running every other pass backwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum LoopType
{
    RestartFromBeginning,
    PingPong
}

public class TweenConfig
{
    internal class FloatProperty
    {
        public string name;
        public float value;
        public bool isRelative;
        public float start;
        public float end;
    }

    internal List<FloatProperty> properties = new List<FloatProperty>();
    internal int id;
    internal Action<AbstractTween> onCompleteHandler;

    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) {
        properties.Add(new FloatProperty { name = propertyName, value = endValue, isRelative = isRelative });
        return this;
    }

    public TweenConfig setId(int id) {
        this.id = id;
        return this;
    }

    public TweenConfig onComplete(Action<AbstractTween> onComplete) {
        onCompleteHandler = onComplete;
        return this;
    }
}

public abstract class AbstractTween
{
    public int id;
    internal bool isPaused;
    internal Action<AbstractTween> onCompleteHandler;

    public virtual void play() {
        isPaused = false;
        Go.addTween(this);
    }

    public void pause() {
        isPaused = true;
    }

    public void destroy() {
        Go.removeTween(this);
    }

    /// <summary>Moves the tween on by dt; true once it has ended.</summary>
    internal abstract bool update(float dt);
}

public class Tween : AbstractTween
{
    public object target;
    internal float duration;
    internal TweenChain chain;
    TweenConfig _config;
    float _elapsed;
    bool _started;

    public Tween(object target, float duration, TweenConfig config) {
        this.target = target;
        this.duration = duration;
        _config = config;
        id = config.id;
        onCompleteHandler = config.onCompleteHandler;
    }

    /// <summary>A tween in a chain is moved by its chain, so playing it only lifts its pause.</summary>
    public override void play() {
        if (chain == null) base.play();
        else isPaused = false;
    }

    internal void Begin() {
        if (_started) return;
        _started = true;
        foreach (TweenConfig.FloatProperty property in _config.properties) {
            property.start = GetValue(property.name);
            property.end = property.isRelative ? property.start + property.value : property.value;
        }
    }

    internal void Apply(float fraction) {
        foreach (TweenConfig.FloatProperty property in _config.properties) {
            SetValue(property.name, property.start + (property.end - property.start) * fraction);
        }
    }

    internal override bool update(float dt) {
        Begin();
        _elapsed += dt;
        Apply(duration > 0.0f ? Math.Min(1.0f, _elapsed / duration) : 1.0f);
        return _elapsed >= duration;
    }

    float GetValue(string name) {
        Type type = target.GetType();
        PropertyInfo property = type.GetProperty(name);
        if (property != null) return (float)property.GetValue(target);
        return (float)type.GetField(name).GetValue(target);
    }

    void SetValue(string name, float value) {
        Type type = target.GetType();
        PropertyInfo property = type.GetProperty(name);
        if (property != null) property.SetValue(target, value);
        else type.GetField(name).SetValue(target, value);
    }
}

public class TweenChain : AbstractTween
{
    internal List<Tween> tweens = new List<Tween>();
    int _iterations = 1;
    LoopType _loopType = LoopType.RestartFromBeginning;
    int _completedIterations;
    float _time;

    public TweenChain append(Tween tween) {
        tween.chain = this;
        tweens.Add(tween);
        return this;
    }

    public void setIterations(int iterations, LoopType loopType) {
        _iterations = iterations;
        _loopType = loopType;
    }

    public void setOnCompleteHandler(Action<AbstractTween> onComplete) {
        onCompleteHandler = onComplete;
    }

    internal override bool update(float dt) {
        // A chain whose tweens were paused one by one (through Go.tweensWithTarget) waits for them.
        if (tweens.Any(tween => tween.isPaused)) return false;

        float total = tweens.Sum(tween => tween.duration);
        _time += dt;
        while (_time >= total) {
            MoveTo(total, total);
            _time -= total;
            _completedIterations++;
            if (total <= 0.0f || (_iterations >= 0 && _completedIterations >= _iterations)) return true;
        }
        MoveTo(_time, total);
        return false;
    }

    /// <summary>Sets every tween the pass has reached; the one in progress is set last.</summary>
    void MoveTo(float time, float total) {
        bool backwards = _loopType == LoopType.PingPong && _completedIterations % 2 == 1;
        float position = backwards ? total - time : time;
        float start = backwards ? total : 0.0f;
        for (int k = 0; k < tweens.Count; k++) {
            Tween tween = tweens[backwards ? tweens.Count - 1 - k : k];
            if (backwards) start -= tween.duration;
            if (backwards ? start + tween.duration >= position : start <= position) {
                tween.Begin();
                tween.Apply(Math.Max(0.0f, Math.Min(1.0f, (position - start) / tween.duration)));
            }
            if (!backwards) start += tween.duration;
        }
    }
}

public class Go : MonoBehaviour
{
    static Go _instance;
    List<AbstractTween> _tweens = new List<AbstractTween>();

    static Go instance {
        get {
            // A new start of the player drops the old object, as a scene change does in Unity.
            if (_instance == null || !GameObject.behaviours.Contains(_instance)) {
                _instance = new GameObject("GoKit").AddComponent<Go>();
            }
            return _instance;
        }
    }

    public static Tween to(object target, float duration, TweenConfig config) {
        Tween tween = new Tween(target, duration, config);
        tween.play();
        return tween;
    }

    internal static void addTween(AbstractTween tween) {
        if (!instance._tweens.Contains(tween)) instance._tweens.Add(tween);
    }

    public static void removeTween(AbstractTween tween) {
        instance._tweens.Remove(tween);
    }

    /// <summary>With traverseCollections the tweens inside chains are listed too.</summary>
    public static List<Tween> tweensWithTarget(object target, bool traverseCollections) {
        List<Tween> found = new List<Tween>();
        foreach (AbstractTween tween in instance._tweens) {
            Tween single = tween as Tween;
            TweenChain chain = tween as TweenChain;
            if (single != null && single.target == target) found.Add(single);
            if (chain != null && traverseCollections) found.AddRange(chain.tweens.Where(t => t.target == target));
        }
        return found;
    }

    /// <summary>Ends, without completing, every tween of the target and every chain that moves it.</summary>
    public static void killAllTweensWithTarget(object target) {
        instance._tweens.RemoveAll(tween => (tween is Tween && ((Tween)tween).target == target) ||
            (tween is TweenChain && ((TweenChain)tween).tweens.Any(t => t.target == target)));
    }

    void Update() {
        foreach (AbstractTween tween in _tweens.ToList()) {
            if (tween.isPaused || !_tweens.Contains(tween)) continue;
            if (tween.update(Time.deltaTime)) {
                _tweens.Remove(tween);
                if (tween.onCompleteHandler != null) tween.onCompleteHandler(tween);
            }
        }
    }
}
