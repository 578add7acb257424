using UnityEngine;

public class Gun : MonoBehaviour
{
    [Header("Assignables")]
    public GameObject bullet;
    public Transform muzzle;

    [Header("Attributes")]
    public float bulletSpeed = 10;
    public float bulletLifetime = 2;
    public int hitPoint = 1;

    public Vector2 bulletDir = Vector2.right;

    public void Shoot(Vector2 dir)
    {
        Bullet b = Instantiate(bullet, muzzle.position, muzzle.rotation).GetComponent<Bullet>();
        b.Init(dir * bulletSpeed, hitPoint);
        // Dividing by |dir.x| keeps the travel distance along x the same. At lifetime 2, a dir.x
        // of 0.5 lives 4 s; a straight up or down shot (dir.x 0) lives the plain lifetime.
        Destroy(b.gameObject, dir.x != 0 ? bulletLifetime / Mathf.Abs(dir.x) : bulletLifetime);
    }

    public void Shoot(int dir)
    {
        Bullet b = Instantiate(bullet, muzzle.position, muzzle.rotation).GetComponent<Bullet>();
        // dir acts as a sign: -1 mirrors bulletDir horizontally and ±1 keeps the lifetime
        // unchanged.
        b.Init(new Vector2(bulletDir.x * dir, bulletDir.y) * bulletSpeed, hitPoint, -0.3f);
        Destroy(b.gameObject, bulletLifetime / Mathf.Abs(dir));
    }
}
