/*
 * Shared kinds that the views and the tool path compare as ints: what a live view was opened
 * for, whether its loop plays, and which device the host marks with.
 */
namespace CameraModule
{
    public enum CameraWindowSetType
    {
        CalSetting = 0,
        CamAging = 1,
        OneCheckOff = 2
    }

    public enum PlayingViewType
    {
        PlayOn,
        PlayOff
    }

    public class CameraModuleDevice
    {
        public enum DeviceType
        {
            Jfiber
        }
    }
}
