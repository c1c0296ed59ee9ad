/*
 * Null-tolerant extension helpers for NGUI widgets. Textures are loaded through the
 * BundlePatchManager singleton, and sprite names are assigned and optionally made pixel-perfect.
 * Label text is set either directly or from a localize key through LocalUtil, and each method
 * returns quietly when its widget is null.
 */
using Script.Data.Enum;
using UnityEngine;

namespace Script.UI
{
    /// <summary>
    /// NGUI UI Widget의 Extension Util Class 
    /// </summary>
    static class UICustomUtils
    {
        static public void SetTexture(this UITexture texture, string path, bool isMakePixelPerfect = true)
        {
            if (texture == null)
                return;

            // 에디터 상태에서 번들렌이 로딩 되지 않은 상태라면 처리 불가
            if (Singleton<BundlePatchManager>.Instance == null)
                return;

            Singleton<BundlePatchManager>.Instance.SetTexture(texture, path, isMakePixelPerfect);
        }

        /// <summary>
        /// SetSprite always asks for the waiting form of MakePixelPerfect, so a sprite without an
        /// atlas can be resized later by the bundle manager.
        /// </summary>
        static public void SetSprite(this UISprite sprite, string spriteName, bool isMakePixelPerfect = true)
        {
            if (sprite == null)
                return;

            sprite.spriteName = spriteName;
            if (isMakePixelPerfect)
                MakePixelPerfect(sprite, true);
        }

        /// <summary>
        /// A sprite with an atlas is made pixel-perfect at once. Without an atlas, the call goes to
        /// WaitMakePixelPerfect when isWait is set and the bundle manager exists; otherwise it runs
        /// immediately.
        /// </summary>
        static public void MakePixelPerfect(this UISprite sprite, bool isWait = true)
        {
            if (sprite == null)
                return;

            if (sprite.atlas != null)
            {
                sprite.MakePixelPerfect();
                return;
            }

            if (isWait && Singleton<BundlePatchManager>.Instance != null )
            {
                Singleton<BundlePatchManager>.Instance.WaitMakePixelPerfect(sprite);
            }
            else
            {
                sprite.MakePixelPerfect();
            }
        }

        static public void SetText(this UILabel label, string text)
        {
            if (label == null)
                return;

            label.text = text;
        }

        static public void SetText(this UILabel label, E_LocalizeKey localKey)
        {
            if (label == null)
                return;

            label.text = LocalUtil.ToText(localKey);
        }
    }
}
