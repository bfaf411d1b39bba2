/*
 * Each frame the projectile turns to face its Rigidbody velocity, so it points along its arc. On a
 * trigger it is destroyed unless the other collider is on its target side: with orc false it
 * survives only Player-tagged colliders, with orc true only Enemy-tagged ones.
 */
using UnityEngine;

public class ArrowSpawning : MonoBehaviour
{
    public bool orc;
    void Update()
    {
        Vector3 dir = GetComponent<Rigidbody>().velocity;
        transform.rotation = Quaternion.LookRotation(dir);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player" && orc == false)
        {
            Destroy(this.gameObject);
        }
        else if (other.tag != "Enemy" && orc == true)
        {
            Destroy(this.gameObject);
        }
    }
}
