/*
 * Drives one combat unit: on enable it picks the nearest living opponent and starts three
 * coroutines that loop while `locked` is true. MoveToEnemy steers the NavMeshAgent toward
 * `target`, refreshes the shared `distance` field and handles death. CheckEnemyState retargets
 * during play, and AttackRoutine strikes whenever `distance` is within stopping range. AttackEnemy
 * chooses animation, sound, projectile and damage by CharacterType, then subtracts the damage from
 * the target's AI. Retarget searches the opposite tag ("Player" against "Enemy"), and when none
 * are left it reports the battle result, guarded by the static `once` flag shared by all units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AI : MonoBehaviour
{
    /// <summary>
    /// Copied from `health` on each OnEnable, so it holds the starting health set in the Inspector.
    /// </summary>
    [HideInInspector] public float maxhp;
    public float health;
    public Transform target;
    [HideInInspector] public float speed;
    public int damage;
    public float atkspeed;
    public AudioClip atkSfx;
    public AudioClip atkSecondarySfx;
    public GameObject fireball;
    public GameObject arrowPrefab;
    public GameObject siegeRock;
    private AudioSource audioSource;
    Animator animator;
    NavMeshAgent navAgent;
    /// <summary>
    /// Shared by every AI instance and reset by each OnEnable. The first Retarget that finds no
    /// opponents sets it, so the other units skip the win/lose report.
    /// </summary>
    static bool once;
    /// <summary>
    /// Flipped on each AttackEnemy call so consecutive attacks alternate between two animation
    /// clips.
    /// </summary>
    bool attacking;
    [HideInInspector] public bool dead;
    /// <summary>
    /// Launch elevation in degrees used by Launch; the Range attribute limits the Inspector slider
    /// to 20–70.
    /// </summary>
    [Range(20, 70)]
    public float _angle = 30;
    /// <summary>
    /// Starts at 1000 so AttackRoutine cannot strike before Retarget or MoveToEnemy has measured a
    /// real distance.
    /// </summary>
    float distance = 1000;
    private GameObject[] enemies;
    /// <summary>
    /// The coroutine references are kept so that MoveToEnemy can stop the check and attack loops
    /// when this unit dies.
    /// </summary>
    IEnumerator check;
    IEnumerator move;
    IEnumerator attack;
    /// <summary>
    /// Loop condition for all three coroutines. It is cleared on death or when no opponents remain,
    /// which ends them.
    /// </summary>
    bool locked = true;
    /// <summary>
    /// Selects the branch in AttackEnemy; types without their own case, such as Infernary, fall
    /// through to the default branch.
    /// </summary>
    public CharacterType myCharType;

    public enum CharacterType
    {
        Infernary, Mage, Ranged, Siege, Priest, DarkPriest, DarkMage
    }

    /// <summary>
    /// Components are fetched before Retarget, which needs navAgent and animator. The coroutines
    /// are created and stored before starting, so the stored references are the running instances
    /// later passed to StopCoroutine.
    /// </summary>
    private void OnEnable()
    {
        once = false;
        maxhp = health;
        navAgent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        check = CheckEnemyState();

        move = MoveToEnemy();
        attack = AttackRoutine();

        // Runs before the coroutines start so `target` and `distance` are set before they are
        // read, provided the game is already past BeforePlay.
        Retarget();
        StartCoroutine(check);
        StartCoroutine(move);
        StartCoroutine(attack);
    }

    /// <summary>
    /// Yields one frame per loop. During play it waits 0.1 s and retargets when the target is null,
    /// its AI is dead, or this unit is beyond stopping distance, so a unit still walking re-picks
    /// the nearest opponent about every 0.1 s.
    /// </summary>
    private IEnumerator CheckEnemyState()
    {
        while (locked)
        {
            yield return null;
            if (GameManager.instance.myGameState == GameManager.GameState.Playing)
            {
                // The null test comes first so short-circuiting skips GetComponent when there is
                // no target.
                if (target == null || target.gameObject.GetComponent<AI>().dead || distance > navAgent.stoppingDistance)
                {
                    yield return new WaitForSeconds(0.1f);
                    Retarget();
                }
            }
        }
    }
    /// <summary>
    /// Runs regardless of game state. After a strike it waits the atkspeed that AttackEnemy may
    /// have just changed: a Mage hitting at distance 5 sets atkspeed to 2, so its next strike comes
    /// at least 2 s later.
    /// </summary>
    private IEnumerator AttackRoutine()
    {
        while (locked)
        {
            yield return null;
            if (distance <= navAgent.stoppingDistance)
            {
                AttackEnemy();
                yield return new WaitForSeconds(atkspeed);
            }
        }
    }
    /// <summary>
    /// During play, each frame re-aims, re-measures and resets the destination so the unit follows
    /// a moving target. This is the only place `distance` is updated between retargets.
    /// </summary>
    private IEnumerator MoveToEnemy()
    {
        while (locked)
        {
            if (GameManager.instance.myGameState == GameManager.GameState.Playing)
            {
                transform.LookAt(target);
                distance = Vector3.Distance(transform.position, target.position);
                navAgent.destination = target.position;
                // Death is detected here rather than where damage is dealt. It stops the other
                // loops, clears locked so this loop exits after its yield, and marks dead so other
                // units stop choosing this one. It also disables the agent and destroys the object
                // after 5 s.
                if (health <= 0)
                {
                    StopCoroutine(check);
                    StopCoroutine(attack);
                    locked = false;
                    dead = true;
                    animator.Play("death1");
                    navAgent.isStopped = true;
                    navAgent.enabled = false;
                    Destroy(this.gameObject, 5);
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// `attacking` is flipped first, so calls alternate between "atk1"/"atk2" or "atkm1"/"atkm2".
    /// Ranged, Siege and default never set damage, so they deal whatever `damage` already holds.
    /// </summary>
    private void AttackEnemy()
    {
        attacking = !attacking;
        switch (myCharType)
        {
            case CharacterType.Mage:
                // Casters switch on distance. Beyond 2 units (3 for DarkPriest) they use the atk
                // sound, the atk clips and a spawned fireball. Closer in they use the secondary
                // sound and the atkm clips, with lower damage.
                if (distance > 2)
                {
                    atkspeed = 2;
                    damage = 30;
                    audioSource.PlayOneShot(atkSfx);
                    if (attacking == true)
                    {
                        animator.Play("atk1");
                    }
                    else
                    {
                        animator.Play("atk2");
                    }
                    // The fireball is spawned 0.5 above the target's position and destroyed after
                    // 1.5 s. Damage does not depend on it; health is reduced directly at the end
                    // of this method.
                    GameObject tempf = Instantiate(fireball, new Vector3(target.transform.position.x, target.transform.position.y + 0.5f, target.transform.position.z), Quaternion.identity);
                    Destroy(tempf, 1.5f);
                }
                else
                {
                    atkspeed = 1.5f;
                    damage = 15;
                    audioSource.PlayOneShot(atkSecondarySfx);
                    if (attacking == true)
                    {
                        animator.Play("atkm1");
                    }
                    else
                    {
                        animator.Play("atkm2");
                    }
                }
                break;
            // Same distance threshold as Mage, with damage of 300 at range and 120 up close.
            case CharacterType.DarkMage:
                if (distance > 2)
                {
                    atkspeed = 1.5f;
                    damage = 300;
                    audioSource.PlayOneShot(atkSfx);
                    if (attacking == true)
                    {
                        animator.Play("atk1");
                    }
                    else
                    {
                        animator.Play("atk2");
                    }
                    GameObject tempf = Instantiate(fireball, new Vector3(target.transform.position.x, target.transform.position.y + 0.5f, target.transform.position.z), Quaternion.identity);
                    Destroy(tempf, 1.5f);
                }
                else
                {
                    atkspeed = 1.3f;
                    damage = 120;
                    audioSource.PlayOneShot(atkSecondarySfx);
                    if (attacking == true)
                    {
                        animator.Play("atkm1");
                    }
                    else
                    {
                        animator.Play("atkm2");
                    }
                }
                break;
            case CharacterType.Priest:
                if (distance > 2)
                {
                    atkspeed = 2;
                    damage = 10;
                    audioSource.PlayOneShot(atkSfx);
                    if (attacking == true)
                    {
                        animator.Play("atk1");
                    }
                    else
                    {
                        animator.Play("atk2");
                    }
                    // Priest spawns the effect 0.5 toward −z as well as 0.5 above the target.
                    GameObject tempf = Instantiate(fireball, new Vector3(target.transform.position.x, target.transform.position.y + 0.5f, target.transform.position.z-0.5f), Quaternion.identity);
                    Destroy(tempf, 1.5f);
                }
                else
                {
                    atkspeed = 1.5f;
                    damage = 20;
                    audioSource.PlayOneShot(atkSecondarySfx);
                    if (attacking == true)
                    {
                        animator.Play("atkm1");
                    }
                    else
                    {
                        animator.Play("atkm2");
                    }
                }
                break;
            case CharacterType.DarkPriest:
                // DarkPriest uses a 3-unit threshold and keeps atkspeed at 0.8 in both ranges.
                if (distance > 3)
                {
                    atkspeed = 0.8f;
                    damage = 110;
                    audioSource.PlayOneShot(atkSfx);
                    if (attacking == true)
                    {
                        animator.Play("atk1");
                    }
                    else
                    {
                        animator.Play("atk2");
                    }
                    GameObject tempf = Instantiate(fireball, new Vector3(target.transform.position.x, target.transform.position.y + 0.5f, target.transform.position.z - 0.5f), Quaternion.identity);
                    Destroy(tempf, 1.5f);
                }
                else
                {
                    atkspeed = 0.8f;
                    damage = 60;
                    audioSource.PlayOneShot(atkSecondarySfx);
                    if (attacking == true)
                    {
                        animator.Play("atkm1");
                    }
                    else
                    {
                        animator.Play("atkm2");
                    }
                }
                    break;
            // The projectile spawns 0.7 above this unit (1 for the siege rock below) and is thrown
            // ballistically by Launch.
            case CharacterType.Ranged:
                if (attacking == true)
                {
                    animator.Play("atk1");
                }
                else
                {
                    animator.Play("atk2");
                }
                audioSource.PlayOneShot(atkSfx);
                GameObject arrow = Instantiate(arrowPrefab, new Vector3(this.transform.position.x, this.transform.position.y + 0.7f, this.transform.position.z), Quaternion.identity);
                Launch(arrow);
                break;
            case CharacterType.Siege:
                if (attacking == true)
                {
                    animator.Play("atk1");
                }
                else
                {
                    animator.Play("atk2");
                }
                audioSource.PlayOneShot(atkSfx);
                GameObject rock = Instantiate(siegeRock, new Vector3(this.transform.position.x, this.transform.position.y + 1f, this.transform.position.z), Quaternion.identity);
                Launch(rock);
                break;
            default:
                if (attacking == true)
                {
                    animator.Play("atk1");
                }
                else
                {
                    animator.Play("atk2");
                }
                audioSource.PlayOneShot(atkSfx);
                break;
        }
        // Only subtracts health; the target notices its own death on its next MoveToEnemy frame,
        // once health is at or below zero.
        target.gameObject.GetComponent<AI>().health -= damage;
    }

    /// <summary>
    /// Solves the range formula d = v²·sin(2θ)/g for v, then splits v into up and forward parts.
    /// Example: d = 10, g = 9.81, θ = 30° gives sin 60° ≈ 0.866 and v ≈ 10.64, so up ≈ 5.32 and
    /// forward ≈ 9.21. The velocity is built in the projectile's local space after LookAt and
    /// multiplied by 3 at the end.
    /// </summary>
    private void Launch(GameObject projectile)
    {
        projectile.transform.LookAt(target.position);

        float launchSpeed = Mathf.Sqrt(distance * -Physics.gravity.y / Mathf.Sin(Mathf.Deg2Rad * _angle * 2));
        float upSpeed = launchSpeed * Mathf.Sin(Mathf.Deg2Rad * _angle);
        float forwardSpeed = launchSpeed * Mathf.Cos(Mathf.Deg2Rad * _angle);

        Vector3 launchVelocity = new Vector3(0, upSpeed, forwardSpeed);

        // TransformVector also applies the projectile's scale, so a scaled prefab changes the
        // resulting speed.
        Vector3 dir = projectile.transform.TransformVector(launchVelocity);

        projectile.GetComponent<Rigidbody>().velocity = dir * 3;
    }

    /// <summary>
    /// Does nothing in BeforePlay. GetClosestEnemy assigns `target` as a side effect. The walk clip
    /// plays only when the new target is at least stopping distance away.
    /// </summary>
    public void Retarget()
    {
        if (GameManager.instance.myGameState != GameManager.GameState.BeforePlay)
        {
            if (gameObject.tag == "Player")
            {
                enemies = GameObject.FindGameObjectsWithTag("Enemy");
            }
            else if (gameObject.tag == "Enemy")
            {
                enemies = GameObject.FindGameObjectsWithTag("Player");
            }
            if (GetClosestEnemy(enemies) != null)
            {
                navAgent.destination = target.position;
                distance = Vector3.Distance(transform.position, target.position);
                if (distance >= navAgent.stoppingDistance)
                {
                    animator.Play("walk");
                }
            }
            else
            {
                // With no living opponent, the first unit to get here calls AdMander.GameEnd and
                // schedules GameWon for the Player side or GameLost otherwise, 1 s later. Every
                // unit that gets here ends its loops via locked, stops its agent and idles.
                if (!once)
                {
                    Debug.Log("Battle Over!");
                    AdMander.Instance.GameEnd();
                    if (gameObject.tag == "Player")
                    {
                        GameManager.instance.Invoke("GameWon", 1f);
                    }
                    else
                    {
                        GameManager.instance.Invoke("GameLost", 1f);
                    }
                    once = true;
                }
                locked = false;
                navAgent.isStopped = true;
                animator.Play("idle");
            }
        }
    }
    /// <summary>
    /// A linear scan keeps the nearest object whose AI is not dead. It returns null for an empty
    /// array or when all are dead, and leaves `target` unchanged in that case. Example: opponents
    /// at 4 (dead) and 6 yield the one at 6.
    /// </summary>
    GameObject GetClosestEnemy(GameObject[] enemies)
    {
        GameObject tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = transform.position;
        foreach (GameObject t in enemies)
        {
            float dist = Vector3.Distance(t.transform.position, currentPos);
            if (dist < minDist)
            {
                if (t.GetComponent<AI>().dead == false)
                {
                    tMin = t;
                    minDist = dist;
                }
            }
        }
        if (tMin != null)
        {
            target = tMin.transform;
        }
        return tMin;
    }
}
