/*
 * Shows a tutorial through a separate camera and a full-screen blind sprite. SetMoveCamera
 * activates the object and starts startCamera. startCamera snaps the camera into place when there
 * is no movement and fades the blind out unless IsCameraOff is set. It then chains to moveCamera,
 * or straight to endCamera. moveCamera eases position and angles toward the target and snaps to it
 * at the end. endCamera waits CameraDelay; when IsCameraOff is set it fades the blind back in and
 * may deactivate, and when IsAutoNext is set it fires onStoppedMove.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Script.UI.Tutorial
{
    /// <summary>
    ///   듀토리얼을 보여줄끼 System Camera 입니다
    /// </summary>
    public class TutorialCamera : MonoBehaviour
    {
        public Transform TF_Camera { get { return tf_Camera; } }
        [SerializeField]
        private Transform tf_Camera;

        [SerializeField]
        private UISprite spriteBlind;

        private GameObject myGameObject;
        private Transform tf_MainCamera;
        /// <summary>
        /// False before Awake has run; after that it follows the object's own active flag.
        /// </summary>
        public bool IsCameraOn { get { return myGameObject == null ? false : myGameObject.activeSelf; } }
        private EaseUtil mEaseUtil = new EaseUtil();

        public System.Action onStoppedMove { get; set; }
       
        /// <summary>
        /// Caches Camera.main's transform on first use. It looks again only while the cache
        /// compares equal to null, so a destroyed main camera is looked up again.
        /// </summary>
        private Transform tf_CachedMainCamera
        {
            get
            {
                if (tf_MainCamera == null)
                {
                    tf_MainCamera = Camera.main == null ? null : Camera.main.transform;
                }
                return tf_MainCamera;
            }
        }

        void Awake()
        {

            myGameObject = this.gameObject;
            // The camera starts hidden, and only SetMoveCamera turns it on.
            setActive(false);
        }

        /// <summary>
        ///   설정한 MoveCamera Data를 실행합니다
        /// </summary>
        public void SetMoveCamera(DetailData.MoveCamera moveCameraData)
        {
            if(moveCameraData == null)
            {
                Constants.LogError("moveCameraData is Null");
                return;
            }

            setActive(true);
            // A second call while a run is in progress starts another chain alongside the first.
            StartCoroutine("startCamera", moveCameraData);
        }

        private void setActive(bool isActive)
        {
            CustomUtils.SetActive(myGameObject, isActive);
        }

        /// <summary>
        ///  메인 카메라 현재 위치를 가져옵니다
        /// </summary>
        private Vector3 getMainCameraPosition()
        {
            // Without a main camera this returns the world origin, and the angle getter below
            // returns zero angles.
            return tf_CachedMainCamera == null ? Vector3.zero : tf_CachedMainCamera.position;
        }

        /// <summary>
        ///   메인 카메라 현재 각도를 가져옵니다
        /// </summary>
        private Vector3 getMainCameraEulerAngles()
        {
            return tf_CachedMainCamera == null ? Vector3.zero : tf_CachedMainCamera.eulerAngles;
        }

        private void setPosition(DetailData.MoveCamera moveCameraData)
        {
            if(moveCameraData.IsMainCamera == true)
            {
                TF_Camera.position = getMainCameraPosition();
                TF_Camera.eulerAngles = getMainCameraEulerAngles();
            }
            else
            {
                TF_Camera.position = moveCameraData.Position;
                TF_Camera.eulerAngles = moveCameraData.EulerAngles;
            }
        }

        private IEnumerator startCamera(DetailData.MoveCamera moveCameraData)
        {
            // Speed is a duration in seconds, not a rate. moveCamera sets timeRate to 1 / Speed,
            // so Speed 2 moves over 2 seconds, and 0 or less means no movement.
            bool isMove = moveCameraData.Speed > 0;

            // 움직이지 않는다면 바로 화면 전환을 해줍니다.
            if(isMove == false)
            {
                setPosition(moveCameraData);
            }

            if (moveCameraData.IsCameraOff == false)
            {
                float fadeSpeed = moveCameraData.FadeSpeed;

                if (fadeSpeed > 0)
                {
                    float lastRealTime = Time.realtimeSinceStartup;
                    float runningTime = 0f;
                    float percentage = 0f;
                    // FadeSpeed is likewise a duration. FadeSpeed 0.5 gives timeRate 2, so
                    // percentage reaches 1 after 0.5 seconds of real time, whatever Time.timeScale
                    // is.
                    float timeRate = 1 / fadeSpeed;

                    float startAlpha = 1;
                    float endAlpha = 0;
                    EaseUtil.EasingFunction easeFucn = mEaseUtil.EaseFunc(moveCameraData.EaseFadeType);

                    while (percentage < 1)
                    {
                        runningTime = Time.realtimeSinceStartup - lastRealTime;
                        // percentage can go past 1 on the last frame; the alpha set after the loop
                        // makes the end value exact.
                        percentage = runningTime * timeRate;
                        spriteBlind.alpha = easeFucn(startAlpha, endAlpha, percentage);
                        yield return null;
                    }
                }

                // This also covers FadeSpeed 0 or less, which skips the fade and clears the blind
                // at once.
                spriteBlind.alpha = 0;
            }

            // Without movement the camera was already placed above, so control goes straight to
            // endCamera.
            StartCoroutine(isMove == false ? "endCamera" : "moveCamera", moveCameraData);
        }

        private IEnumerator moveCamera(DetailData.MoveCamera moveCameraData)
        {
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0f;
            float percentage = 0f;
            float timeRate = 1 / moveCameraData.Speed;

            // Start and target values are read once, so a main camera that moves during the tween
            // is not followed.
            Vector3 startPosition = TF_Camera.position;
            Vector3 startEulerAngles = TF_Camera.eulerAngles;

            Vector3 endPosition = moveCameraData.Position;
            Vector3 endEulerAngles = moveCameraData.EulerAngles;

            // 메인카메라 위치를 end로 합니다.
            if(moveCameraData.IsMainCamera == true)
            {
                endPosition = getMainCameraPosition();
                endEulerAngles = getMainCameraEulerAngles();
            }
            else
            {
                endPosition = moveCameraData.Position;
                endEulerAngles = moveCameraData.EulerAngles;
            }

            Vector3 position = Vector3.zero;
            Vector3 eulerAngles = Vector3.zero;

            EaseUtil.EasingFunction easeFucn = mEaseUtil.EaseFunc(moveCameraData.EaseMoveType);

            while (percentage < 1)
            {
                runningTime = Time.realtimeSinceStartup - lastRealTime;
                percentage = runningTime * timeRate;

                // Each position axis is eased on its own between its start and end values.
                position.x = easeFucn(startPosition.x, endPosition.x, percentage);
                position.y = easeFucn(startPosition.y, endPosition.y, percentage);
                position.z = easeFucn(startPosition.z, endPosition.z, percentage);

                // Each Euler angle is eased on its own value toward the nearest equivalent
                // target angle, so going from 350 to 10 degrees takes the short turn.
                eulerAngles.x = easeFucn(startEulerAngles.x, startEulerAngles.x + Mathf.DeltaAngle(startEulerAngles.x, endEulerAngles.x), percentage);
                eulerAngles.y = easeFucn(startEulerAngles.y, startEulerAngles.y + Mathf.DeltaAngle(startEulerAngles.y, endEulerAngles.y), percentage);
                eulerAngles.z = easeFucn(startEulerAngles.z, startEulerAngles.z + Mathf.DeltaAngle(startEulerAngles.z, endEulerAngles.z), percentage);

                TF_Camera.position = position;
                TF_Camera.eulerAngles = eulerAngles;
                yield return null; 
            }

            // 무브가 가끔 끝났을때 y 값이 조금식 차이가 난다. 그래서 끝나면 위치 수정
            setPosition(moveCameraData);
            StartCoroutine("endCamera", moveCameraData);
        }

        private IEnumerator endCamera(DetailData.MoveCamera moveCameraData)
        {
            if (moveCameraData.CameraDelay > 0)
            {
                // WaitForSeconds runs on scaled time, unlike the fades and the move, which use
                // real time.
                yield return new WaitForSeconds(moveCameraData.CameraDelay);
            }

            if(moveCameraData.IsCameraOff == true)
            {
                float fadeSpeed = moveCameraData.FadeSpeed;

                if (fadeSpeed > 0)
                {
                    float lastRealTime = Time.realtimeSinceStartup;
                    float runningTime = 0f;
                    float percentage = 0f;
                    float timeRate = 1 / fadeSpeed;

                    float startAlpha = 0;
                    float endAlpha = 1;
                    EaseUtil.EasingFunction easeFucn = mEaseUtil.EaseFunc(moveCameraData.EaseFadeType);

                    while (percentage < 1)
                    {
                        runningTime = Time.realtimeSinceStartup - lastRealTime;
                        percentage = runningTime * timeRate;
                        spriteBlind.alpha = easeFucn(startAlpha, endAlpha, percentage);
                        yield return null;
                    }
                }

                // The blind ends fully opaque; IsMaintain keeps the camera object active behind
                // it.
                spriteBlind.alpha = 1;

                if(moveCameraData.IsMaintain == false)
                {
                    setActive(false);
                }
            }

            // With IsAutoNext false, nothing here advances the tutorial, so another caller has to.
            if(moveCameraData.IsAutoNext == true)
            {
                CustomUtils.Execute(this.onStoppedMove);
            }
        }
    }
}
