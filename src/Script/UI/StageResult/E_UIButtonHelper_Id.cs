namespace Script.UI.StageResult
{
    /// <summary>
    /// Keys of the buttons in the stage clear view; each name is the key in its UIContainer.
    /// </summary>
    public enum E_UIButtonHelper_Id
    {
        btnRetry,
        btnNextStage,
        btnGoTown,
    }
}
