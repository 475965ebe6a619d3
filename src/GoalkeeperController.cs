using UnityEngine;

// The goalkeeper: stands between the ball and the goal, dives at shots, saves, catches or parries
public class GoalkeeperController
{
    BaseTeam _team;
    float _jumpEnd;
    float _getUpEnd;

    public GoalkeeperController(BaseTeam team)
    {
        _team = team;
    }

    /// <summary>
    /// False until the first dive, because _jumpEnd starts at 0.
    /// </summary>
    public bool isJumping { get { return Time.time < _jumpEnd; } }

    /// <summary>
    /// True only in the window between the end of the dive and the end of getting up, which is 0.6
    /// s to 1.3 s after Dive.
    /// </summary>
    public bool CheckGetUp()
    {
        return Time.time >= _jumpEnd && Time.time < _getUpEnd;
    }

    BasePlayer gk { get { return _team.goalkeeper; } }
    BaseBall ball { get { return _team.ball; } }

    // positioning, and a dive when a shot comes wide of him
    public void Loop()
    {
        if (gk == null || gk.IsPhysicalAnimPlaying()) return;
        TeamZones z = _team.zone;
        Vector2 cross;
        float t;
        if (ShotComing(out cross, out t))
        {
            Vector2 me = z.ToLocal(gk.position2d);
            // He keeps his own depth and moves across to where the shot will cross, held within 4
            // m of the goal's middle.
            Vector2 stand = z.ToWorld(new Vector2(me.x, Mathf.Clamp(cross.y, -4f, 4f)));
            float lateral = Vector2.Distance(gk.position2d, stand);
            // He dives only when more than 1.2 m is left to cover and the ball arrives within 0.8
            // s. Otherwise he runs to the point.
            if (lateral > 1.2f && t < 0.8f) Dive(stand, me.y < cross.y);
            else gk.UpdateTargets(stand, gk.pSpeed);
            return;
        }
        Vector2 g = z.goalCentre, b = ball.position2d;
        float d = Vector2.Distance(b, g);
        // He stands out from the goal centre towards the ball by 12% of its distance, kept to 1–5
        // m. A ball 30 m away puts him 3.6 m out.
        Vector2 l = z.ToLocal(g + (b - g).normalized * Mathf.Clamp(d * 0.12f, 1f, 5f));
        l.y = Mathf.Clamp(l.y, -3.5f, 3.5f);
        // He moves at half speed while the ball is 30 m or more away.
        gk.UpdateTargets(z.ToWorld(l), d < 30f ? gk.pSpeed : gk.pSpeed * 0.5f);
        gk.LookAtPoint(b);
    }

    // the loose ball on its way over the goal line near the goal: where (own frame) and in how long
    bool ShotComing(out Vector2 cross, out float t)
    {
        cross = Vector2.zero;
        t = 0f;
        if (!ball.isUnowned) return false;
        Vector3 v3 = ball.mRigidbody.velocity;
        Vector2 v = _team.zone.ToLocal(new Vector2(v3.x, v3.z));
        Vector2 p = _team.zone.ToLocal(ball.position2d);
        // Only a ball moving towards his goal line at more than 6 m/s counts as a shot, which also
        // keeps the division below away from zero.
        if (v.x > -6f) return false;
        // This is the time to the goal line. A ball 12 m short of the line at 20 m/s gives t = 0.6
        // s.
        t = (p.x + GameSystem.goalLine) / -v.x;
        cross = new Vector2(-GameSystem.goalLine, p.y + v.y * t);
        // The ball must cross within 2 s and within 5 m of the goal's middle.
        return t < 2f && Mathf.Abs(cross.y) < 5f;
    }

    void Dive(Vector2 stand, bool left)
    {
        // This is the sideways velocity that covers the gap in the 0.45 s of the dive, capped at 7
        // m/s.
        Vector2 slide = (stand - gk.position2d) / 0.45f;
        if (slide.magnitude > 7f) slide = slide.normalized * 7f;
        Anim a = Game.is2D ? (left ? Anim.d2_k_ziplama_sol_1 : Anim.d2_k_ziplama_sag_1) : (left ? Anim.k_ziplama_sol_2_1 : Anim.k_ziplama_sag_2_1);
        gk.StartJump(a, slide, 0.45f, 1.3f);
        // The 1.3 s end matches the length passed to StartJump, so CheckGetUp ends with it.
        _jumpEnd = Time.time + 0.6f;
        _getUpEnd = Time.time + 1.3f;
    }

    // the ball within his reach: a slow ball is caught; a shot is caught, parried or beats him
    public void Save()
    {
        float v = ball.speed;
        BasePlayer shooter = ball.shotInf.shotOwner;
        // A ball under 9 m/s, one with no shooter, or one from his own team is always caught.
        if (v < 9f || shooter == null || shooter.team == _team)
        {
            gk.TakeBall(true);
            return;
        }
        // This is the save chance. With gkRate 10 and a 26 m/s shot it is 0.45 + 0.2 - 0.2 = 0.45,
        // clamped to 0.2–0.9 and then scaled by team skill.
        float p = Mathf.Clamp(0.45f + gk.data.tech.gkRate * 0.02f - (v - 18f) * 0.025f, 0.2f, 0.9f) * _team.skill;
        if (isJumping) p -= 0.1f;
        // On a miss he cannot touch the ball for 1 s, so he does not get a second try at the same
        // shot.
        if (Random.value > p)
        {
            gk.noTouchUntil = Time.time + 1f;
            return;
        }
        // Below 22 m/s, half of the saves are caught.
        if (v < 22f && Random.value < 0.5f)
        {
            gk.TakeBall(true);
            return;
        }
        Game.system.OnTouch(gk);
        // OnTouch can stop play, and then there is no parry.
        if (!Game.system.isGameContinue) return;
        // away from the goal's middle: wide, into the pitch or behind for a corner
        float side = _team.zone.ToLocal(gk.position2d).y > 0f ? 1f : -1f;
        // The parry goes out at 40% of the shot speed, mostly towards the side he stands on, and
        // anywhere from slightly back towards goal to forwards.
        Vector2 parry = (_team.vector.front * Random.Range(-0.6f, 0.5f) + _team.vector.left * side * Random.Range(0.7f, 1f)).normalized * v * 0.4f;
        ball.mRigidbody.velocity = new Vector3(parry.x, 2.5f, parry.y);
        ball.shotInf.shotType = ShotType.randomShot;
        gk.noTouchUntil = Time.time + 0.6f;
    }
}
