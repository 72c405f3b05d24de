using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The canon of the old robot and of the old defenses. Each shot flies from the canon along its
/// forward at its speed and damages the first target of the other team it meets: an enemy robot
/// for team 0 (the defenses), a defense for team 1 (the robot). It passes its own team and stops
/// on anything else.
/// </summary>
public class Fire : MonoBehaviour
{
    /// <summary>
    /// What a shot looks like, by kind (0 bullet, 1 flame); a kind with no entry flies unseen.
    /// </summary>
    [SerializeField] private GameObject[] shotVisuals;
    [SerializeField] private float shotLifeTime = 2f;

    private class FiredShot
    {
        public Vector3 position;
        public Vector3 direction;
        public float speed;
        public int team;
        public int damage;
        public float timeLeft;
        public GameObject visual;
    }

    private List<FiredShot> shots = new List<FiredShot>();

    public void Shot(int kind, float size, int speed, int team, int damage)
    {
        FiredShot shot = new FiredShot
        {
            position = transform.position,
            direction = transform.forward,
            speed = speed,
            team = team,
            damage = damage,
            timeLeft = shotLifeTime
        };
        if (shotVisuals != null && kind < shotVisuals.Length && shotVisuals[kind] != null)
        {
            shot.visual = Instantiate(shotVisuals[kind], transform.position, transform.rotation);
            shot.visual.transform.localScale = Vector3.one * size;
        }
        shots.Add(shot);
    }

    private void Update()
    {
        // Walked backwards so a finished shot can be removed on the way.
        for (int i = shots.Count - 1; i >= 0; i--)
        {
            FiredShot shot = shots[i];
            float step = shot.speed * Time.deltaTime;
            shot.timeLeft -= Time.deltaTime;
            if (HitOnTheWay(shot, step) || shot.timeLeft <= 0)
            {
                if (shot.visual != null) Destroy(shot.visual);
                shots.RemoveAt(i);
                continue;
            }
            shot.position += shot.direction * step;
            if (shot.visual != null) shot.visual.transform.position = shot.position;
        }
    }

    /// <summary>
    /// True when the shot ends within this step: on a target of the other team (damaged) or on
    /// something that is no fighter. A box the ray starts in is not seen, so the canon's own body
    /// is never hit.
    /// </summary>
    private bool HitOnTheWay(FiredShot shot, float distance)
    {
        Vector3 from = shot.position;
        string targetTag = shot.team == 0 ? "Enemies" : "Defenses";
        string ownTag = shot.team == 0 ? "Defenses" : "Enemies";
        for (int n = 0; n < 8; n++)
        {
            float left = distance - Vector3.Distance(shot.position, from);
            if (left <= 0 || !Physics.Raycast(new Ray(from, shot.direction), out RaycastHit hit, left, ~0, QueryTriggerInteraction.Ignore))
            {
                return false;
            }
            if (hit.transform.CompareTag(targetTag))
            {
                if (shot.team == 0)
                {
                    EnemiesEntity enemy = hit.transform.GetComponent<EnemiesEntity>();
                    if (enemy != null) enemy.GetHurt(shot.damage);
                }
                else
                {
                    Defense defense = hit.transform.GetComponent<Defense>();
                    if (defense != null) defense.GetHurt(shot.damage);
                }
                return true;
            }
            if (!hit.transform.CompareTag(ownTag))
            {
                return true;
            }
            from = hit.point;
        }
        return false;
    }

    private void OnDestroy()
    {
        foreach (FiredShot shot in shots)
        {
            if (shot.visual != null) Destroy(shot.visual);
        }
    }
}
