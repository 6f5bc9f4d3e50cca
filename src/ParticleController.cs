/*
 * Plays the ParticleSystem on the same object when StartExposion is called, fetching it once on
 * first use and then waiting out its start lifetime in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    private ParticleSystem parSys;

    public void StartExposion()
    {
        if (parSys == null)
        {
            parSys = GetComponent<ParticleSystem>();
        }

        StartCoroutine(Exploring());
    }

    private IEnumerator Exploring()
    {
        parSys.Play();
        yield return new WaitForSeconds(parSys.main.startLifetimeMultiplier);
    }
}
