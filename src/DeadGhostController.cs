/*
 * Each enable flings the object in a random direction and spins it every frame; after about three
 * seconds it spawns an explosion through GhostExplode and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeadGhostController : MonoBehaviour
{
    private float _time;
    private int _spinDirection;
    private float _force = 400;

    private float _spinSpeed = 30;
    void OnEnable()
    {
        int randomDirection = Random.Range(0, 2);
        _spinDirection = (randomDirection == 1) ? 1 : -1;
        // Each axis is -1, 0 or 1, so both can be 0 and give no push.
        Vector2 forceDirection = new Vector2(RandomDirection(), RandomDirection());
        GetComponent<Rigidbody2D>().AddForce(forceDirection * _force);
        _time = 0;
        StartCoroutine(Begone());
    }

    int RandomDirection()
    {
        int result = Random.Range(-1, 2);
        return result;
    }
    void Update()
    {
        // This turns 30 degrees every frame, so the spin rate follows the frame rate.
        transform.Rotate(0, 0, 30*_spinDirection);
    }

    void OnDisable()
    {

    }
    IEnumerator Begone()
    {
        while (_time < 3)
        {
            _time += Time.deltaTime;
            yield return null;
        }
        _time = 0;
        GhostExplode.instance.CloneExplosion(transform.position, transform.rotation);
        gameObject.SetActive(false);
    }

}
