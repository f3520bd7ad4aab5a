/*
 * Drives a sibling ParticleSystem: enabling activates the object if needed and plays it, and
 * disabling only stops it.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemIAPShopElement : IapShopElement 
{
    public override void EnableIAPShopElement()
    {
        if(!this.gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }

        GetComponent<ParticleSystem>().Play();
    }

    public override void DisableIAPShopElement()
    {
        GetComponent<ParticleSystem>().Stop();
    }
}
