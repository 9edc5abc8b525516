namespace PluginProps
{

    ///<summary>
    ///This enum is used of the function AdCreator
    ///You can add many from this script
    ///to make type of banner
    ///</summary>
    public enum AdType
    {
        BANNER = 1,
        SQUARE = 2,
        LEADERBOARD = 3,
        LARGEBANNER = 4,
        SMARTBANNER = 5
    };


    ///<summary>
    ///To know where to set the Ad
    ///</summary>
    public enum AdUserType
    {
        BANNER = 1,
        SQUARE = 2,
    };

    ///<summary>
    ///This enum is used of the function AdCreator
    ///You can add many from this script
    ///to define the position off the ad.
    ///</summary>
    public enum AdPos
    {
        /// <summary>
        /// Values are single bits so positions can be combined with bitwise OR, as AdUserPos does.
        /// </summary>
        LEFT = 1,
        TOP = 2,
        RIGHT = 4,
        BOTTOM = 8,
        CENTER_VERTICAL = 16,
        CENTER_HORIZONTAL = 32,
        CENTER = 64,
    };


    ///<summary>
    ///This enum is used of the function AdUserCreator
    ///To define the position off the ad.
    ///</summary>
    public enum AdUserPos
    {
        /// <summary>
        /// Each value ORs a vertical and a horizontal bit, e.g. TOPLEFT = 1 | 2 = 3, BOTTOMRIGHT =
        /// 8 | 4 = 12.
        /// </summary>
        TOPLEFT = ((int)AdPos.LEFT) | ((int)AdPos.TOP),
        TOP = ((int)AdPos.TOP) | ((int)AdPos.CENTER_HORIZONTAL),
        TOPRIGHT = ((int)AdPos.TOP) | ((int)AdPos.RIGHT),
        LEFT = ((int)AdPos.LEFT) | ((int)AdPos.CENTER_VERTICAL),
        /// <summary>
        /// CENTER is 16 | 32 = 48, not AdPos.CENTER (64).
        /// </summary>
        CENTER = ((int)AdPos.CENTER_VERTICAL) | ((int)AdPos.CENTER_HORIZONTAL),
        RIGHT = ((int)AdPos.RIGHT) | ((int)AdPos.CENTER_VERTICAL),
        BOTTOMLEFT = ((int)AdPos.BOTTOM) | ((int)AdPos.LEFT),
        BOTTOM = ((int)AdPos.BOTTOM) | ((int)AdPos.CENTER_HORIZONTAL),
        BOTTOMRIGHT = ((int)AdPos.BOTTOM) | ((int)AdPos.RIGHT),
    };

    ///<summary>
    ///This enum is used of the function calendarAdd.
    ///To select the time of the notification
    ///</summary>
    public enum CalendarUnit
    {
        /// <summary>
        /// Bit values starting at 4, so units can be combined with OR.
        /// </summary>
        Year = 4,
        Month = 8,
        Day = 16,
        Hour = 32,
        Minute = 64,
        Second = 128,
        Week = 256,
    }

}
