using System.Collections;
using UnityEngine;

/// <summary>
/// Warning marker of a boss strike on the ground: when the strike lands, its damage collider is
/// switched on for a moment to hit whoever still stands there, then the marker goes.
/// </summary>
public class AlertHelper : MonoBehaviour
{
    [SerializeField]
    private string damageColliderName = "DamageCollider";
    [SerializeField]
    private float hitTime = 0.2f;

    public void DestroyAlertObj()
    {
        if (gameObject.activeInHierarchy)
            StartCoroutine(land());
        else
            Destroy(gameObject);
    }

    private IEnumerator land()
    {
        Transform damage = transform.Find(damageColliderName);
        if (damage != null)
            damage.gameObject.SetActive(true);

        yield return new WaitForSeconds(hitTime);

        Destroy(gameObject);
    }
}
