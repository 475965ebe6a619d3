/*
 * A thin wrapper over the Animation component. Load only names the GameObject after the player,
 * Play sets a clip's speed and starts it, and PlayQueued appends a clip.
 */
using UnityEngine;

public class ModelPlayer : MonoBehaviour
{
    public void Load(Player player, DataTeam team)
    {
        name = player.name;
    }

    public void Play(string clip, float speed)
    {
        Animation anim = GetComponent<Animation>();
        anim[clip].speed = speed;
        anim.Play(clip);
    }

    public void PlayQueued(string clip)
    {
        GetComponent<Animation>().PlayQueued(clip);
    }
}
