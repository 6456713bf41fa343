// Stand-in for the iTween library (not on NuGet): a small working replacement for ScaleTo with a
// linear ping-pong loop, run on the engine's frames like the original's component.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    public enum EaseType { linear }

    Vector3 from, to;
    float duration, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) tween = target.AddComponent<iTween>();
        else target.transform.localScale = tween.from;
        tween.from = target.transform.localScale;
        tween.to = (Vector3)args["scale"];
        tween.duration = Convert.ToSingle(args["time"]);
        tween.elapsed = 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float lap = elapsed / duration % 2;
        float t = lap <= 1 ? lap : 2 - lap;
        transform.localScale = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
    }
}
