/*
 * Starting from Start, plays a clip named "anim_" plus a random number, then passes Play and a
 * random value scaled by 0.1 to JQ.Trigger.
 */
using UnityEngine;

public class AudienceController : BaseObject
{
    void Awake()
    {
    }

    void Start()
    {
        Play(null);
    }

    void Play(object sender)
    {
        GetComponent<Animation>().Play("anim_" + Geom.Randomize(1, GetComponent<Animation>().GetClipCount() + 1));
        JQ.Trigger(Geom.Randomize(20, 60) * 0.1f, Play, null);
    }
}
