namespace Script.UI.StageResult
{
    /// <summary>
    /// Keys of the labels in the stage help view; each name is the key in its UIContainer.
    /// </summary>
    public enum E_UILabel_ID
    {
        labelUIName,
        labelDescription1,
        labelDescription2,
        labelDescription3,
        labelBonus,
    }
}
