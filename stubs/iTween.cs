// Stand-in for the tween asset (iTween): FadeTo and ScaleTo move a value to its target over "time"
// seconds of scaled time; a new tween on an object replaces the one running there.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    float duration, elapsed;
    Action<float> apply;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    static float Get(Hashtable args, string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

    /// <summary>Alpha of the colours of the target's Image, Text and SpriteRenderer.</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        float to = Get(args, "alpha", 1);
        var graphics = target.GetComponent<Graphic>();
        var sprite = target.GetComponent<SpriteRenderer>();
        float from = graphics ? graphics.color.a : sprite ? sprite.color.a : to;
        Run(target, args, k =>
        {
            float a = Mathf.Lerp(from, to, k);
            if (graphics) graphics.color.a = a;
            if (sprite) sprite.color.a = a;
        });
    }

    /// <summary>x and y of the target's localScale.</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var from = target.transform.localScale;
        float x = Get(args, "x", from.x), y = Get(args, "y", from.y);
        Run(target, args, k =>
        {
            target.transform.localScale.x = Mathf.Lerp(from.x, x, k);
            target.transform.localScale.y = Mathf.Lerp(from.y, y, k);
        });
    }

    static void Run(GameObject target, Hashtable args, Action<float> apply)
    {
        var tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.duration = Get(args, "time", 1);
        tween.elapsed = 0;
        tween.apply = apply;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration > 0 ? elapsed / duration : 1;
        apply(Mathf.Clamp01(k));
        if (k >= 1) Destroy(this);
    }
}
