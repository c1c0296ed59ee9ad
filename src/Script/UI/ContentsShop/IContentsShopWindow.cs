/*
 * Content-shop window contract: it exposes its material window and handles server result types.
 */
using Script.UI.ContentsShop.Data;

namespace Script.UI.ContentsShop
{
    public interface IContentsShopWindow
    {
        ContentsShopMaterialWindow MaterialWindow { get; }

        void ReceiveProtocol(E_ServerReceiveType receiveType);
    }
}
