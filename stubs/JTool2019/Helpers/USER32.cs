// Stand-in for the missing JTool2019 library: user32 message constants.
namespace JTool.Native.Methods
{
    /// <summary>Constants of user32.</summary>
    public static class USER32
    {
        /// <summary>Message that passes a COPYDATASTRUCT to another window.</summary>
        public const int WM_COPYDATA = 0x4A;
    }
}
