/*
 * Raises onTriggerEnter once, on the first collider tagged Player to enter; the isTrigger flag
 * then blocks every later entry.
 */
using UnityEngine;
using System;

public class CustomTrigger : MonoBehaviour 
{
    private bool isTrigger;

    public Action<Collider> onTriggerEnter { get; set; }

    private void OnTriggerEnter(Collider other)
    {
        if (isTrigger)
            return;

        if(other.tag == "Player")
        {
            isTrigger = true;
            CustomUtils.Execute(onTriggerEnter, other);
        }
    }
}
