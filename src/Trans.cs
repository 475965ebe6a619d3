using UnityEngine;

// Colour and transform helpers shared by menus and match
public static class Trans
{
    public static Color MakeColor(int r, int g, int b)
    {
        return MakeColor(r, g, b, 255);
    }

    public static Color MakeColor(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    // 0xRRGGBB
    public static Color MakeColor(int rgb)
    {
        return MakeColor((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255, 255);
    }

    public static Color MakeColorOne(int v, int a)
    {
        return MakeColor(v, v, v, a);
    }

    // the first descendant with that name
    public static Transform GetChild(Transform t, string name)
    {
        foreach (Transform c in t)
        {
            if (c.name == name) return c;
            Transform r = GetChild(c, name);
            if (r != null) return r;
        }
        return null;
    }

    public static Transform GetChild(Component c, string name)
    {
        return GetChild(c.transform, name);
    }

    public static Transform GetChild(GameObject o, string name)
    {
        return GetChild(o.transform, name);
    }

    public static void setX(Transform t, float x)
    {
        Vector3 p = t.position;
        p.x = x;
        t.position = p;
    }

    // turn about the y axis; add: by angle, else to angle
    public static void yaw(Transform t, float angle, bool add)
    {
        Vector3 e = t.eulerAngles;
        e.y = add ? e.y + angle : angle;
        t.eulerAngles = e;
    }

    // turn about the z axis; add: by angle, else to angle
    public static void roll(Transform t, float angle, bool add)
    {
        Vector3 e = t.eulerAngles;
        e.z = add ? e.z + angle : angle;
        t.eulerAngles = e;
    }
}
