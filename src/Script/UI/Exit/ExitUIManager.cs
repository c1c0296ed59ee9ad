/*
 * Shows the exit-confirmation popup. init wires "no" to close the UI, "yes" to Application.Quit,
 * and an image button to open a link. It then starts a coroutine that downloads JSON naming an
 * image and a link. The image is loaded into the image button's object through LoginManager, and
 * link_url is opened when the image is clicked. Destroying the UI raises onExit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Exit
{
    public class ExitUIManager : UIManagerSingleton<ExitUIManager>
    {
        private GameObject goImage;

        private String img_url;
        private String link_url;

        /// <summary>
        /// Source of the JSON read by DownloadJsonData.
        /// </summary>
        private String webPage = "http://promo.example/gamePopup/";

        public Action onExit { get; set; }

        protected override void init()
        {
            Common.UIButtonHelper btnNo = GetUIContainer.Get<Common.UIButtonHelper>("btnNo");
            Common.UIButtonHelper btnYes = GetUIContainer.Get<Common.UIButtonHelper>("btnYes");
            Common.UIButtonHelper btnImage = GetUIContainer.Get<Common.UIButtonHelper>("btnImage");
            UILabel label = GetUIContainer.Get<UILabel>("label");

            goImage = btnImage.gameObject;

            btnNo.LocalKey = E_LocalizeKey.A96;
            btnYes.LocalKey = E_LocalizeKey.A131;

            EventDelegate.Add(btnNo.onClick, onClickedBtnNo);
            EventDelegate.Add(btnYes.onClick, Application.Quit);
            EventDelegate.Add(btnImage.onClick, onClickedBtnImage);
            label.text = "게임을 종료하시겠습니까?(로컬)";
            // Started by name, so renaming DownloadJsonData would stop the download without a
            // compile error.
            StartCoroutine("DownloadJsonData", webPage);
        }

        protected override void destroy()
        {
            onExit.Execute();
        }

        protected override void __setVisible(Boolean visible)
        {
        }

        private void onClickedBtnNo()
        {
            DestroyUI();
        }

        private void onClickedBtnImage()
        {
            // Nothing happens until a link has been downloaded, or when the download gave none.
            if (String.IsNullOrEmpty(link_url))
                return;

            Application.OpenURL(link_url);
        }

        /// <summary>
        /// img_url may be a single string or a list; for a list, one index is drawn at random. A
        /// link is taken only if link_url has that index, e.g. 3 images and 2 links with index 2
        /// leaves link_url unset.
        /// </summary>
        private IEnumerator DownloadJsonData(string url)
        {
            WWW www = new WWW(url);
            yield return www;

            Dictionary<string, object> dic = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
            // Non-object JSON or a missing or null img_url ends the coroutine with the fields and
            // image untouched.
            if (dic == null || !dic.ContainsKey("img_url") || dic["img_url"] == null)
                yield break;

            Type dataType = dic["img_url"].GetType();
            if (dataType == typeof(string))
            {
                img_url = dic["img_url"] as string;
                link_url = dic["link_url"] as string;
            }
            else if (dataType == typeof(List<object>))
            {
                List<object> imgUrlList = dic["img_url"] as List<object>;
                List<object> LinkUrlList = dic["link_url"] as List<object>;

                if (imgUrlList != null && LinkUrlList != null)
                {
                    int randNum = UnityEngine.Random.Range(0, imgUrlList.Count);
                    img_url = imgUrlList[randNum] as string;

                    if (randNum < LinkUrlList.Count)
                        link_url = LinkUrlList[randNum] as string;
                }
            }

            Constants.Log("img_url: ", img_url, ", ", "link_url: ", link_url);

            // The image is only loaded when a LoginManager exists at that moment.
            if( LoginManager.Instance != null )
                LoginManager.Instance.ImageFromURL(img_url, goImage);
        }
    }
}
