/*
 * Enums for placement kind, ad kind and 3D-object alignment, plus an interface that sends a
 * notification with a title, message and URL.
 */
namespace Quarafen.Internal
{
    public enum PlacementType
    {
        Interstitial,
        Object3d
    }

    public enum AdType
    {
        None,
        Video360,
        VideoFlat,
        Object3d
    }

    public enum Object3dAlignment
    {
        Center,
        Bottom
    }

    public interface INotification
    {
        void SendNotification(string title, string message, string url);
    }
}
