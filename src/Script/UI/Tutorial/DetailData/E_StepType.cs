/*
 * Tutorial step kinds; None is 0 and the rest count up to 4.
 */
namespace Script.UI.Tutorial.DetailData
{
    public enum E_StepType
    {
        None = 0,
        Dialog,
        Arrow,
        MoveCamera,
        ArrowDialog,
    }
}
