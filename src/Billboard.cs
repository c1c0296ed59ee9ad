/*
 * Each LateUpdate, in play and edit mode, rotates this object relative to a target transform. The
 * target is the tutorial camera while the tutorial UI manager exists and reports it on; otherwise
 * it is a camera found for the object's layer, or failing that the object tagged MainCamera, and
 * that camera lookup is cached. The flags are checked in order: copy the target's orientation,
 * look straight at the target, or look at the target and then replace the yaw with YRotation.
 */
using UnityEngine;

/// <summary>
/// 3D오브젝트가 HUD에 붙도록 하는 스크립트
/// </summary>
[ExecuteInEditMode]
public class Billboard : MonoBehaviour {
    public bool IsRealBillBoard = true; // 실제카메라를 바라보기, false일경우 IsTransformBillBoard가 true여야 의미있음
    public bool IsTransformBillBoard; // Transform을 바라보기
    public bool IsReverseFace = true; // 바라보는 방향 반대 방향으로
    public bool XRotationLock = true; // 3차원 회전잠그기
    public float YRotation = 180f; // y축 회전 구멍
    public bool IsZRotAble; // Z축 회전 허용 ,추가됨
	
    private Transform targetCameraTransform; // 모니터링할 카메라
    private Transform myTransform;
    Quaternion qua = new Quaternion();

    Vector3 pos;
    float cachedZRot = 0;
    private Transform target;

    Transform MyTransform {
        get {
            if (myTransform == null)
                myTransform = transform;
            return myTransform;
        }
    }

    Transform MainCameraTransform {
        get {
            if(targetCameraTransform == null)
            {
                // This lookup runs only while the cached transform is null, so once a camera is
                // found it is reused even if the object's layer later changes.
                Camera findeCam = NGUITools.FindCameraForLayer(gameObject.layer);
                if(findeCam != null)
                {
                    targetCameraTransform = findeCam.transform;
                }
                if(targetCameraTransform == null)
                {
                    targetCameraTransform = GameObject.FindWithTag("MainCamera").transform;
                }
            }

            return targetCameraTransform;
        }
    }

    void LateUpdate() {
        if (MyTransform == null) return;

        // if ingame tutorial camera on, target = tutorial camera
        if (Script.UI.Base.UIManagerSingleton<Script.UI.Tutorial.TutorialUIManager>.IsCreated
            && Script.UI.Base.UIManagerSingleton<Script.UI.Tutorial.TutorialUIManager>.Instance.IsTutorialCameraOn)
        {
            // The tutorial camera takes precedence; a null tutorial camera transform falls back to
            // the cached main camera.
            target = Script.UI.Base.UIManagerSingleton<Script.UI.Tutorial.TutorialUIManager>.Instance.TF_TutorialCamera;
            if (target == null)
                target = MainCameraTransform;
        }
        else
        {
            target = MainCameraTransform;
        }
        // With no target at all, the rotation is left as it was this frame.
        if (target == null) return;

        if (IsRealBillBoard) {
            // The object's forward is set to the camera's forward (or its reverse), and its up to
            // the camera's up. It therefore lies parallel to the view plane and matches the
            // camera's roll.
            MyTransform.LookAt(MyTransform.position + target.rotation * (IsReverseFace ? Vector3.forward : Vector3.back),
                                target.rotation * Vector3.up);
        }
        else if(IsTransformBillBoard)
        {
            MyTransform.LookAt(target);
        }
        else {
            pos = target.position;
            // Giving the target the object's own height makes LookAt produce no pitch. For
            // example, a camera at y=10 and an object at y=0 give a level turn.
            if(XRotationLock) 
                pos.y = MyTransform.position.y;

            if(IsZRotAble)
                cachedZRot = MyTransform.rotation.eulerAngles.z;

            MyTransform.LookAt(pos);

            // Pitch from LookAt is kept, but yaw is always replaced by YRotation (180 by default),
            // so the turn LookAt computed is discarded.
            if(IsZRotAble)
                qua.eulerAngles = new Vector3(MyTransform.rotation.eulerAngles.x, YRotation, cachedZRot);
            else
                qua.eulerAngles = new Vector3(MyTransform.rotation.eulerAngles.x, YRotation, MyTransform.rotation.eulerAngles.z);

            MyTransform.rotation = qua;
        }
    }
}
