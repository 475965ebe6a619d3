using UnityEngine;

// One recorded frame of an object: where it was, how it turned, its animation
public class TransformKeyFrame
{
    public Vector3 position;
    public Vector3 rotation;
    public Vector3 rotation2;
    public bool showEffect;
    public Anim anim;
    public float animTime;

    public TransformKeyFrame(Vector3 pos, Vector3 rot, Vector3 rot2, bool showEffect)
    {
        position = pos;
        rotation = rot;
        rotation2 = rot2;
        this.showEffect = showEffect;
    }

    public TransformKeyFrame(Vector3 pos, Vector3 rot, Vector3 rot2, Anim anim, float animTime)
    {
        position = pos;
        rotation = rot;
        rotation2 = rot2;
        this.anim = anim;
        this.animTime = animTime;
    }
}
