/*
 * A pickup that bursts outward on spawn, settles after its second collision, then flies toward the
 * character icon on screen and destroys itself when it arrives. Awake finds the UI camera and icon
 * and applies the burst, OnCollisionEnter switches it to a kinematic trigger and sets isMove, and
 * Update retargets it every frame.
 */
using UnityEngine;

public class FeverItem : MonoBehaviour
{
  private Camera uicamera;
  private Transform TargetTF;
  private Vector3 destination;

  private Rigidbody myRigidbody;
  private bool isMove;
  private int collisionCount;
  /// <summary>
  /// Arrival radius, compared squared against sqrMagnitude so no square root is needed.
  /// </summary>
  private float distance = 0.2f;
  public float speed = 1f;

  void Awake()
  {
    if (UICamera.eventHandler != null)
    {
      uicamera = UICamera.eventHandler.cachedCamera;
    }

    if (Script.UI.Base.UIManagerSingleton<Script.UI.Control.ControlUIManager>.IsCreated)
    {
      TargetTF = Script.UI.Base.UIManagerSingleton<Script.UI.Control.ControlUIManager>.Instance.GetWindow<Script.UI.Control.ControlWindow>().GetUIContainer.Get<Transform>("CharIconTF");
      myRigidbody = GetComponent<Rigidbody>();
      // Using one random value on all three axes puts the explosion centre on the diagonal between
      // (1,1,1) and (2,2,2).
      float rand = Random.Range(1f, 2f);
      myRigidbody.AddExplosionForce(Random.Range(200f, 500f), new Vector3(rand, rand, rand), 100f);
    }
  }

  void OnCollisionEnter(Collision collision)
  {
    collisionCount++;
    if (collisionCount >= 2)
    {
      myRigidbody.isKinematic = true;
      myRigidbody.transform.collider.isTrigger = true;
      isMove = true;
    }
  }

  void Update()
  {
    if (isMove)
    {
      Vector3 screenPos = uicamera.WorldToViewportPoint(TargetTF.position);
      // A viewport z of 10 turns the icon's screen point into a world point 10 units in front of
      // the main camera.
      screenPos.z = 10;
      destination = Camera.main.ViewportToWorldPoint(screenPos);

      iTween.MoveUpdate(gameObject, destination, speed);

      if ((transform.position - destination).sqrMagnitude < distance * distance)
      {
        if (isMove)
        {
          // Clearing isMove first stops later frames from scheduling another Destroy during the
          // 0.1 s delay.
          isMove = false;
          Destroy(gameObject, 0.1f);
        }
      }
    }
  }
}
