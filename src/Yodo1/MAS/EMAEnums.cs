namespace Yodo1.MAS
{
    /// <summary>
    /// Enumeration of banner position values.
    /// </summary>
    public enum Yodo1U3dBannerAdPosition
    {
        /// <summary>
        /// Left of the container.
        /// - Combined with top to the top-left position inside the container.
        /// - Combined with verticalCenter for the left-center position inside the container.
        /// - Combined with bottom for the bottom-left position inside the container.
        /// </summary>
        BannerLeft = 0x01,

        /// <summary>
        /// Horizontal center inside the container.
        /// - Combined with left and center to the top-center position inside the container.
        /// - Combined with verticalCenter for the center position inside the container. This is the default value.
        /// - Combined with bottom for the bottom-center position inside the container.
        /// </summary>
        BannerHorizontalCenter = 0x02,

        /// <summary>
        /// Right of the container.
        /// - Combined with top to the top-right position inside the container.
        /// - Combined with verticalCenter for the right-center position inside the container.
        /// - Combined with bottom for the bottom-right position inside the container.
        /// </summary>
        BannerRight = 0x04,

        /// <summary>
        /// Top of the container.
        /// - Combined with left to the top-left position inside the container.
        /// - Combined with horizontalCenter to the top-center position inside the container.
        /// - Combined with bottom for the top-right position inside the container.
        /// </summary>
        BannerTop = 0x08,

        /// <summary>
        /// Vertical center of the container.
        /// - Combined with left for the left-center position inside the container.
        /// - Combined with horizontalCenter for the center position inside the container.
        /// - Combined with bottom for the right-center position inside the container.
        /// </summary>
        BannerVerticalCenter = 0x10,

        /// <summary>
        /// Bottom of the container
        /// - Combined with left to the bottom-left position inside the container.
        /// - Combined with horizontalCenter to the bottom-center position inside the container.
        /// - Combined with right for the bottom-right position inside the container.
        /// </summary>
        BannerBottom = 0x20,
    }

    /// <summary>
    /// Enumeration of native position values.
    /// </summary>
    public enum Yodo1U3dNativeAdPosition
    {
        /// <summary>
        /// 自适应，目前与Top相同
        /// </summary>
        NativeNone = 0,

        /// <summary>
        /// 向左
        /// - Combined with top on the upper left
        /// - Combined with verticalCenter on the left
        /// - Combined with bottom on the lower left
        /// </summary>
        NativeLeft = 0x01,

        /// <summary>
        /// Horizontal center 水平中心点
        /// - Combined with left and center to the top-center position inside the container.
        /// - Combined with verticalCenter for the center position inside the container. This is the default value.
        /// - Combined with bottom for the bottom-center position inside the container.
        /// </summary>
        NativeHorizontalCenter = 0x02,

        /// <summary>
        /// 向右
        /// - Combined with top on the upper right
        /// - Combined with verticalCenter on the right
        /// - Combined with bottom on the lower right
        /// </summary>
        NativeRight = 0x04,

        /// <summary>
        /// 向上
        /// - Combined with left in the upper left
        /// - Combined with horizontalCenter upper center
        /// - Combined with bottom on the upper right
        /// </summary>
        NativeTop = 0x08,

        /// <summary>
        /// 垂直中心
        /// - Combined with the left 
        /// - Combined with horizontal center for horizontal center point 
        /// - Combined with bottom 
        /// </summary>
        NativeVerticalCenter = 0x10,

        /// <summary>
        /// 向下
        /// - Combined with top to the top-left position inside the container.
        /// - Combined with horizontalCenter to the top-center position inside the container.
        /// - Combined with bottom for the top-right position inside the container.
        /// </summary>
        NativeBottom = 0x20,
    }

    /// <summary>
    /// These values are passed between the ad SDK and the game. Keep the numbers unchanged.
    /// </summary>
    public enum Yodo1U3dAdEvent
    {
        /// <summary>
        /// Error is -1. Open and close use the 1000 range, and reward uses the 2000 range.
        /// </summary>
        AdError = -1, //Error
        AdOpened = 1001, // Opened
        AdClosed = 1002, // Closed

        AdReward = 2001, //Reward event
    }
}
