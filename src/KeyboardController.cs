/*
 * Polls the PC keyboard through Unity's Input.GetKey on each call, with the last instance to wake
 * exposed as the static current. Directions come from the arrow keys; actions come from KeyCode
 * fields that can be rebound.
 */
using UnityEngine;

// PC keys of the user's team: arrows move; D shot, S pass, W through ball, E sprint, Q press, Z change player, V tackle
public class KeyboardController : MonoBehaviour
{
    public static KeyboardController current;

    /// <summary>
    /// OyunAltMenu prints these bindings in its help text, so a rebinding shows there too.
    /// </summary>
    public KeyCode shotKey = KeyCode.D;
    public KeyCode passKey = KeyCode.S;
    public KeyCode throughKey = KeyCode.W;
    public KeyCode sprintKey = KeyCode.E;
    public KeyCode pressKey = KeyCode.Q;
    public KeyCode selectKey = KeyCode.Z;
    public KeyCode tackleKey = KeyCode.V;

    void Awake()
    {
        current = this;
    }

    public Vector2 GetDirection()
    {
        Vector2 d = Vector2.zero;
        if (Input.GetKey(KeyCode.RightArrow)) d.x += 1;
        if (Input.GetKey(KeyCode.LeftArrow)) d.x -= 1;
        if (Input.GetKey(KeyCode.UpArrow)) d.y += 1;
        if (Input.GetKey(KeyCode.DownArrow)) d.y -= 1;
        // Normalising keeps diagonals at length 1: right + up (1, 1) becomes about (0.71, 0.71).
        // Opposite arrows cancel to zero.
        return d.normalized;
    }

    public JKey GetKey()
    {
        // Only one action is reported; when several keys are held, shot wins over pass and pass
        // over through.
        if (Input.GetKey(shotKey)) return JKey.shot;
        if (Input.GetKey(passKey)) return JKey.pass;
        if (Input.GetKey(throughKey)) return JKey.through;
        return JKey.none;
    }

    public bool IsSprintKeyPress() { return Input.GetKey(sprintKey); }
    public bool IsPressKeyPress() { return Input.GetKey(pressKey); }
    public bool IsSelectKeyPress() { return Input.GetKey(selectKey); }
    public bool IsTackleKeyPress() { return Input.GetKey(tackleKey); }
}
