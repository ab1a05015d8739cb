namespace ObmeRix.ProCamera
{
    // 카메라 타입 (XCamera.CameraType)
    public enum CameraTypes
    {
        /// <summary>
        /// The only type; 0 is also the enum's default value.
        /// </summary>
        Main = 0,       // XMainCamera
    }
}
