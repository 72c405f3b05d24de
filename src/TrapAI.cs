/*
 * Provides the shared behaviour of powered turrets built on EntityAI. A trap can attack only while
 * powered, and SetElectricity moves it between State.None and State.Idle. While it is attacking,
 * each frame counts down a delay-then-reload cooldown, which is exposed for display through
 * GetEvolutiveValue. AttackEntity aims the CanonTarget and starts the attack animation for targets
 * in range. ProjectileLaunch fires projectiles, reusing pooled ones before instantiating new ones.
 * After death, the dissolve value is pushed to both materials every frame.
 */
using System;
using System.Collections;
using Interfaces;
using UnityEngine;

public abstract class TrapAI : EntityAI
{
    [SerializeField] private AtkType TypeAtk;
    [SerializeField] private CanonTarget CanonTarget;

    [SerializeField] private Renderer skinnedMeshRenderer;    
    [SerializeField] private Renderer skinnedMeshRenderer1;
    
    private float cooldownMax;
    /// <summary>
    /// Power changes the state before the flag is stored. Turning power on wakes a trap only from
    /// None, while turning it off always forces None, which also cuts off any attack in progress.
    /// </summary>
    public bool SetElectricity
    {
        set
        {
            if (CurrentState == State.None && value)
            {
                StateMachine = State.Idle;
            }
            else if (!value)
            {
                StateMachine = State.None;
            }

            hasElectricity = value;
        }
    }
    private bool hasElectricity = false;
    private Material skinnedMaterial;
    private Material skinnedMaterial1;
    
    protected override void Start()
    {
        // The full cycle length reported as cooldownMax: for example, a WeaponDelay of 0.5 and a
        // WeaponReload of 2 give 2.5.
        cooldownMax = WeaponDelay + WeaponReload;
        if (skinnedMeshRenderer.material != null)
        {
            // Renderer.material returns this renderer's own material instance, so the dissolve
            // below affects only this trap.
            skinnedMaterial = skinnedMeshRenderer.material;
        }

        // The second renderer is optional; the first is used without a null check.
        if (skinnedMeshRenderer1 != null)
        {
            if (skinnedMeshRenderer1.material != null)
            {
                skinnedMaterial1 = skinnedMeshRenderer1.material;
            }
        }
        
        base.Start();
    }
    
    protected override void Update()
    {
        CooldownUI();
        
        // Once dead, the dissolve value is copied to the shader every frame, so the trap fades
        // with it.
        if (IsDead)
        {
            if (skinnedMaterial != null)
            {
                skinnedMaterial.SetFloat(StateProperty, dissolveValue);
            }
            
            if (skinnedMaterial1 != null)
            {
                skinnedMaterial1.SetFloat(StateProperty, dissolveValue);
            }
        }
        
        base.Update();
    }
    

    public override void ProjectileLaunch()
    {
        // The Equals(null) test also catches a Unity object that has been destroyed but is still
        // referenced.
        if (target != null && !target.Equals(null))
        {
            SoundsManager.Play(AttackSound, gameObject);
            if (Fuzzle != null)
            {
                Fuzzle.SetActive(true);
            }

            // If there is an instance of the projectile in the pool
            if (projectilePool.transform.childCount > 0)
            {
                // Transform the first instance in the pool to be free 
                GameObject _projectile = projectilePool.transform.GetChild(0).gameObject;
                // A pooled projectile is detached from the pool, so the pool's child count drops
                // and the next shot takes the following instance. Initialize receives the pool, so
                // it can be returned later.
                _projectile.transform.SetParent(null);
                _projectile.transform.position = WeaponAnchor.transform.position;
                _projectile.transform.rotation = Quaternion.identity;
                _projectile.SetActive(true);
                // Shots aim 2 units above the target's pivot.
                _projectile.GetComponent<Projectile>().Initialize(Atk, WeaponAnchor.transform.position,
                    ((MonoBehaviour)target).transform.position + new Vector3(0, 2f, 0), this, this.gameObject.layer, projectilePool);
            }
            else
            {
                // Create a new projectile 
                Instantiate(Proj, WeaponAnchor.transform.position, Quaternion.identity)
                    .GetComponent<Projectile>().
                    Initialize(Atk, WeaponAnchor.transform.position,
                        ((MonoBehaviour)target).transform.position + new Vector3(0, 2f, 0), this, this.gameObject.layer, projectilePool);
            }
        }
    }

    
    /// <summary>
    /// Check if a unit is in range and attack it
    /// </summary>
    protected override IEnumerator AttackEntity()
    {
        if (!CanUnitAttack())
        {
            yield break;
        }

        // Range here is the raw centre distance, with no entity radius added. A target that has
        // left range is unsubscribed from its destroy event and dropped, and the trap goes back to
        // Idle to search again.
        if (Vector3.Distance(((MonoBehaviour)target).transform.position, transform.position) < AtkRange)
        {
            CanonTarget.TargetEnemies(((MonoBehaviour)target).transform.position);
            SetAnimationBoolValue(AttackAnim, true);
        }
        else if (target != null)
        {
            target.OnDestroyDamageable -= OnDestroyTarget;
            target = null;
            StateMachine = State.Idle;
        }
    }

    
    protected override bool CanUnitAttack()
    {
         // Power is checked first, so an unpowered trap never reaches the base checks.
         return hasElectricity && base.CanUnitAttack();
    }


    protected override void Death()
    {
        if (!IsDead)
        {
            IsDead = true;
            base.Death();
        }
    }

    private void CooldownUI()
    {
        if (CurrentState == State.Attack)
        {
            // The attack delay counts down first, then the reload. After both run out, each
            // restarts at its full value, so every cycle reads cooldownMax.
            cooldownDelay -= Time.deltaTime;
            // Example with a delay of 0.5 and a reload of 2: after 1 second of attacking, the
            // delay is 0 and the reload is 1.5. When the reload reaches 0, both restart at their
            // full values.
            if (cooldownDelay <= 0)
            {
                cooldownDelay = 0;
                cooldownReload -= Time.deltaTime;
                if (cooldownReload <= 0)
                {
                    cooldownReload = 0;
                    cooldownReload = WeaponReload;
                    cooldownDelay = WeaponDelay;
                }
            }
        }
    }

    public float GetTrapStat(string _statId)
    {
        switch (_statId)
        {
            case "lifeMax":
                return HealthMax;
            case "damage":
                return Atk;
            case "range":
                return AtkRange;
            case "atkType":
                return (int)TypeAtk;
        }
        return 0;
    }

    public float GetEvolutiveValue(string _statId)
    {
        switch (_statId)
        {
            case "cooldownMax":
                return cooldownMax;
            case "cooldown":
                // The time left in the current cycle, the sum of both counters, pairs with
                // cooldownMax for display.
                return cooldownDelay + cooldownReload;
            case "life":
                return Health; 

        }
        return 0;
    }
    
    protected override void OnDestroyTarget(IDamageable _damageable)
    {
        if(CurrentState != State.Dead) {
            // The canon is reset to Vector3.zero when its target is destroyed, unless the trap
            // itself is dead.
            CanonTarget.TargetEnemies(Vector3.zero);
            base.OnDestroyTarget(_damageable);
        }
    }

    /// <summary>
    /// Sets current health directly, with no clamp against HealthMax.
    /// </summary>
    public void LoadLifeStat(float _life)
    {
        Health = _life;
    }
}
