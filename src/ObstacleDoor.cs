/*
 * A door obstacle that pushes its defence, HP and label into the sibling ObstacleDoorHitpoint and
 * its HP text on Awake. It then plays "Idle" until a collider tagged Player or AIPlayer comes
 * within DoorCheckRange, and then it plays "Start" once.
 */
using UnityEngine;
using System.Collections;

public class ObstacleDoor : MonoBehaviour {
  // 문 종류
  public enum E_DoorType
  {
    Wood,
    Stone,
    Iron,
    Steel,
    Special,
  }

  public E_DoorType e_DoorType;
  // Hp 문구 변경용
  private tk2dTextMesh tk2dText;
  private Transform myTransform;
  private ObstacleDoorHitpoint hitPoint;
  // 주변 플레이어 체크용
  private Collider[] cols;
  public int DoorDef = 78;
  public int DoorHP = 480;
  public string DoorLabel = "Wood";
  public float DoorCheckRange = 3.0f;

	void Awake () {
    myTransform = transform;
    tk2dText = myTransform.FindChild("Object").FindChild("Hp").GetComponentInChildren<tk2dTextMesh>();
    hitPoint = GetComponent<ObstacleDoorHitpoint>();
    // The MaxHP setter also refills current HP, so with the defaults the door starts at 480 of
    // 480.
    hitPoint.Defence = DoorDef;
    hitPoint.MaxHP = DoorHP;
    tk2dText.text = DoorLabel;
	}

  void OnEnable()
  {
    animation.Play("Idle");
    StartCoroutine("Idle");
  }

  IEnumerator Idle()
  {
    float time = Time.realtimeSinceStartup;
    float loopTime = 0.005f;
    while (true)
    {
      cols = Physics.OverlapSphere(myTransform.position, DoorCheckRange);
      foreach (Collider col in cols)
      {
        if (col.tag == "Player" || col.tag == "AIPlayer")
        {
          animation.Play("Start");
          yield break;
        }
      }
      // The coroutine yields only after loopTime of real time has passed since the last yield, so
      // several sphere checks can run in one frame. It ends once a player is found and restarts on
      // the next OnEnable.
      if (Time.realtimeSinceStartup - time >= loopTime)
      {
        time = Time.realtimeSinceStartup;
        yield return null;
      }
    }
  }

}
