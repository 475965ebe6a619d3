/*
 * Crowd audio: Awake adds two AudioSources, a looping crowd source and one for effects. Loop
 * starts the crowd loop once a ball is set, and eases its volume towards 0.6 near either goal line
 * and 0.3 elsewhere. Goal and winner cues share the one effect source, so a new cue cuts off the
 * one playing.
 */
using UnityEngine;

// The crowd's sound: louder as the ball nears a goal, cheers at goals and at the end
public class ViewerController : MonoBehaviour
{
    public AudioClip crowdLoop;
    public AudioClip goalSound;
    public AudioClip homeGoalSound;
    public AudioClip winnerSound;

    public GameSystem system;
    public BaseBall ball { get; set; }
    public BaseTeam homeTeam;
    public BaseTeam awayTeam;

    AudioSource _loop, _fx;

    void Awake()
    {
        _loop = gameObject.AddComponent<AudioSource>();
        _loop.clip = crowdLoop;
        _loop.loop = true;
        _loop.volume = 0.3f;
        _fx = gameObject.AddComponent<AudioSource>();
    }

    public void Loop()
    {
        if (ball == null) return;
        if (!_loop.isPlaying) _loop.Play();
        float d = GameSystem.goalLine - Mathf.Abs(ball.position.x);
        // Each call closes 2% of the gap, so a rise from 0.3 to 0.6 first gives 0.306. This keeps
        // the swell gradual.
        _loop.volume = Mathf.Lerp(_loop.volume, d < 20f ? 0.6f : 0.3f, 0.02f);
    }

    public void PlayAwayGoalSound()
    {
        Play(goalSound);
    }

    public void PlayHomeGoalSound()
    {
        Play(homeGoalSound);
    }

    public void PlayWinnerSound()
    {
        // A draw plays no winner sound.
        if (homeTeam.stats.score != awayTeam.stats.score) Play(winnerSound);
    }

    void Play(AudioClip clip)
    {
        _fx.clip = clip;
        _fx.Play();
    }
}
