/*
 * Mail categories; NONE comes last at 2, so the default 0 is Gift.
 */
namespace Script.UI.MailBox.Data
{
    public enum E_MailType
    {
        Gift = 0,       //선물
        Letter,         //우편
        NONE
    }
}
