/*
 * A dropped gold coin. An explosion force flings it on spawn. On its second collision it stops
 * physics, credits its Gold to the stage at once, and then flies each frame toward the character
 * icon in the control UI. Once it arrives within distance, it plays the coin sound and destroys
 * the object shortly after.
 */
using UnityEngine;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Control;

public class GoldItem : MonoBehaviour
{
    public int Gold; 
    private Transform player;
    private float radius;
    /// <summary>
    /// Arrival threshold, compared squared, so 0.2 means a sqrMagnitude under 0.04.
    /// </summary>
    private float distance = 0.2f;
    private SphereCollider col;
    private Camera uicamera;
    private Transform CharIconTF;
    private Vector3 destination;
    private Rigidbody rigidbody;
    public float speed = 1f;
    private bool isMove;
    
    private int collisionCount;

    private void Awake()
    {        
	    player = CharacterManager.Instance.PlayerTransform;
        if (UICamera.eventHandler != null)
            uicamera = UICamera.eventHandler.cachedCamera;
        if (UIManagerSingleton<ControlUIManager>.IsCreated)
        {
            CharIconTF = UIManagerSingleton<ControlUIManager>.Instance.GetWindow<ControlWindow>().GetUIContainer.Get<Transform>("CharIconTF");
            rigidbody = GetComponent<Rigidbody>();

            float zzz = Random.Range(1f, 2f);
            rigidbody.AddExplosionForce(Random.Range(200f, 500f), new Vector3(zzz, zzz, zzz), 100);
        }     
    }
  
    private void OnCollisionEnter(Collision collision)
    {
        ++collisionCount;
        // The first hit is ignored so the coin can bounce once; gold is credited here, before the
        // flight, not on arrival.
        if (collisionCount >= 2)
        {
            rigidbody.isKinematic = true;
            rigidbody.transform.collider.isTrigger = true;

            if (StageManager.Instance != null)
                StageManager.Instance.AddGainGold(Gold);

            isMove = true;
        }    

    }

    void Update()
    {
        if (isMove)
        {    
            // The icon's viewport spot from the UI camera is projected into the world 10 units in
            // front of the main camera, so the coin aims where the icon appears; it is recomputed
            // every frame, so camera movement is followed.
            Vector3 vec = uicamera.WorldToViewportPoint(CharIconTF.position);            
            vec.z = 10;
            destination = Camera.main.ViewportToWorldPoint(vec);

            iTween.MoveUpdate(gameObject, destination, speed);

            if ((transform.position - destination).sqrMagnitude < distance * distance && isMove)
            {              
                isMove = false;
                SoundManager.Instance.PlayEffect("Effect/Etc/Drop_Coin");
                Destroy(this.gameObject, 0.1f);
            }
        }      
    }   
}
