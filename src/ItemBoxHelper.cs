/*
 * Makes a dropped item box pop upward, spin in place, and after two seconds glide to a point just
 * above the player, then counts it as gained and destroys itself. Awake caches the player's
 * transform, found by the "Player" tag, along with this object's own transform and Rigidbody.
 * DropEffect depends on those cached references, so it must run after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Script.GameSystem.Manager;

public class ItemBoxHelper : MonoBehaviour {

    private Transform playerTran;
    private Transform cachedTran;
    private Rigidbody cachedRigid;

    private float rotSpeed = 300f;
    private float obtainSpeed = 10f;

    private Vector3 upForce = new Vector3(0f, 300f, 0f);
    private Vector3 upOffset = new Vector3(0f, 0.5f, 0f);


    void Awake()
    {
        // If no object carries the "Player" tag, FindGameObjectWithTag returns null and reading
        // .transform throws.
        playerTran = GameObject.FindGameObjectWithTag("Player").transform;
        cachedTran = transform;
        cachedRigid = rigidbody;
    }



    public void DropEffect()
    {
        // Rotation loops forever and stops only when Destroy removes this object at the end of
        // Obtain.
        StartCoroutine("Rotation");
        StartCoroutine("Obtain");

        cachedRigid.AddForce(upForce);
    }


    private IEnumerator Rotation()
    {
        while(true)
        {
            // Yielding before the turn means the first rotation happens on the next frame.
            yield return null;
            cachedTran.Rotate(Vector3.up * rotSpeed * Time.deltaTime);
        }
    }


    

    private IEnumerator Obtain()
    {
        yield return new WaitForSeconds(2f);

        // Uses squared distance, so the 0.2 threshold means the box stops within about 0.447 units
        // of the target.
        float dist = (cachedTran.position - (playerTran.position + upOffset)).sqrMagnitude;

        while(dist > 0.2f)
        {
            yield return null;
            // The Lerp factor is a fraction of the remaining gap per frame, so the box eases in.
            // At 60 fps, 10 × 0.0167 ≈ 0.17 of the gap closes each frame; when the factor reaches
            // 1 the box snaps to the target.
            cachedTran.position = Vector3.Lerp(cachedTran.position, playerTran.position+ upOffset, obtainSpeed * Time.deltaTime);
            dist = (cachedTran.position - (playerTran.position + upOffset)).sqrMagnitude;
        }

        // 획득 처리
        if(NonCreateSingleton<StageManager>.Instance != null)
        {
            NonCreateSingleton<StageManager>.Instance.AddGainItem();
        }
        

        // Runs whether or not a StageManager was present, so without one the item vanishes without
        // being counted.
        Destroy(gameObject);
    }









}
