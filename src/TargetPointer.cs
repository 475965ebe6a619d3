using UnityEngine;

// A marker on the pitch where the user clicked; it removes itself
public class TargetPointer : MonoBehaviour
{
    float _endTime;

    public static TargetPointer Create(Vector3 position, int seconds)
    {
        GameObject obj = new GameObject("targetPointer");
        obj.transform.position = position;
        TargetPointer p = obj.AddComponent<TargetPointer>();
        p._endTime = Time.time + seconds;
        return p;
    }

    void Update()
    {
        if (Time.time > _endTime) Destroy(gameObject);
    }
}
