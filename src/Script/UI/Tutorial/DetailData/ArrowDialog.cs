/*
 * Serializable settings for one ArrowDialog tutorial step: target widget path, arrow type,
 * masking, centering, and default FixedWidth and LocalKey.
 */
using System;
using Script.Data.Enum;

namespace Script.UI.Tutorial.DetailData
{
    [Serializable]
    public class ArrowDialog
    {
        public string WidgetPath;

        public E_TutorialArrowType ArrowType;

        public bool IsDepthMask = false;

        public bool IsCenter = false;

        public int FixedWidth = 450;

        public int LocalKey = 954;
    }
}
