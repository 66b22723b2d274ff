// Replacement for the iTween tweening plug-in, written from this game's calls (not the plug-in's
// source). A tween is a component on the tweened object: it moves, scales, rotates or counts a value
// over its time with the given ease and loop, and sends its onstart, onupdate and oncomplete
// messages by SendMessage. Keys are read without regard to case.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Launch first ends any running tween of the same kind on the target, then adds a new component.
/// Setup fixes its start, goal, ease, loop and time. Each Update advances it, and the last pass of
/// a non-looping tween calls End, which marks it finished and destroys it.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five of iTween's ease types exist here.
    /// </summary>
    public enum EaseType { linear, spring, easeOutBack, easeInBack, easeOutCirc }

    public enum LoopType { none, loop, pingPong }

    enum Kind { Move, Scale, Rotate, Value }

    /// <summary> Length of one pass, in seconds. </summary>
    public float time = 1;

    Kind kind;
    Hashtable args;
    Vector3 from, to;
    Vector3[] path;
    EaseType ease;
    LoopType loop;
    float elapsed;
    bool backwards, begun, finished;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, false);

    /// <summary> Puts the object at the given place at once and tweens it back to where it was. </summary>
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, true);

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, false);

    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, false);

    /// <summary> Counts from "from" to "to", sending each value to onupdate. </summary>
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value, false);

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in Running(target)) tween.End();
    }

    public static int Count(GameObject target) => Running(target).Length;

    static iTween[] Running(GameObject target) => target.GetComponents<iTween>().Where(t => !t.finished).ToArray();

    static void Launch(GameObject target, Hashtable args, Kind kind, bool reverse)
    {
        // A new move, scale or rotation takes over from one of the same kind on the object.
        if (kind != Kind.Value)
            foreach (iTween old in Running(target).Where(t => t.kind == kind)) old.End();
        iTween tween = target.AddComponent<iTween>();
        tween.Setup(kind, args, reverse);
    }

    void End()
    {
        finished = true;
        Destroy(this);
    }

    Vector3 Current
    {
        get => kind == Kind.Move ? transform.position : kind == Kind.Scale ? transform.localScale : transform.eulerAngles;
        set
        {
            if (kind == Kind.Move) transform.position = value;
            else if (kind == Kind.Scale) transform.localScale = value;
            else transform.rotation = Quaternion.Euler(value);
        }
    }

    void Setup(Kind tweenKind, Hashtable tweenArgs, bool reverse)
    {
        kind = tweenKind;
        args = tweenArgs;
        // With no easetype the tween runs linear here, unlike iTween, whose default ease is
        // easeOutExpo.
        ease = args["easetype"] is EaseType e ? e : EaseType.linear;
        loop = args["looptype"] is LoopType l ? l : LoopType.none;
        if (kind == Kind.Value)
        {
            from = new Vector3(Number("from"), 0, 0);
            to = new Vector3(Number("to"), 0, 0);
        }
        else
        {
            Vector3 start = Current, goal = start;
            string key = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation";
            if (args[key] is Vector3 v) goal = v;
            if (args.ContainsKey("x")) goal.x = Number("x");
            if (args.ContainsKey("y")) goal.y = Number("y");
            if (args.ContainsKey("z")) goal.z = Number("z");
            // A rotation turns the short way round on each axis.
            if (kind == Kind.Rotate) goal = new Vector3(Shortest(start.x, goal.x), Shortest(start.y, goal.y), Shortest(start.z, goal.z));
            if (args["path"] is Transform[] points)
                path = new[] { start }.Concat(points.Select(p => p.position)).ToArray();
            from = reverse ? goal : start;
            to = reverse ? start : goal;
            if (reverse) Current = from;
        }
        float distance = path == null ? Vector3.Distance(from, to) : PathLength(path.Length - 1);
        time = args.ContainsKey("time") ? Number("time") : args.ContainsKey("speed") ? distance / Number("speed") : 1;
    }

    float Number(string key) => Convert.ToSingle(args[key]);

    static float Shortest(float from, float to) => to - from < -180 ? to + 360 : to - from > 180 ? to - 360 : to;

    float PathLength(int points)
    {
        float length = 0;
        for (int i = 1; i <= points; i++) length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }

    void Update()
    {
        if (finished) return;
        if (!begun)
        {
            begun = true;
            Send("onstart", args["onstartparams"]);
        }
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        float eased = Ease(ease, backwards ? 1 - t : t);
        if (kind == Kind.Value)
            Send("onupdate", from.x + (to.x - from.x) * eased);
        else
        {
            Current = path == null ? Vector3.Lerp(from, to, eased) : PointOnPath(eased);
            Send("onupdate", args["onupdateparams"]);
        }
        if (t < 1) return;
        if (loop == LoopType.none)
        {
            End();
            Send("oncomplete", args["oncompleteparams"]);
            return;
        }
        elapsed = 0;
        if (loop == LoopType.pingPong) backwards = !backwards;
    }

    Vector3 PointOnPath(float share)
    {
        float left = share * PathLength(path.Length - 1);
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (left <= segment && segment > 0) return Vector3.Lerp(path[i - 1], path[i], left / segment);
            left -= segment;
        }
        return path[path.Length - 1];
    }

    void Send(string callback, object value)
    {
        if (!(args[callback] is string method)) return;
        GameObject target = args[callback + "target"] as GameObject ?? gameObject;
        target.SendMessage(method, value);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.spring: return 1 - (float)(Math.Exp(-6 * t) * Math.Cos(3 * Math.PI * t)) * (1 - t);
            case EaseType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
            case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
            default: return t;
        }
    }
}
