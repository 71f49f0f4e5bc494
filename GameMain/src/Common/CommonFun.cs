using System;

namespace GameMain
{
    /// <summary>
    /// 通用函数
    /// </summary>
    public static class CommonFun
    {
        public enum TimeFormatType
        {
            HourMinuteSecond,
        }

        /// <summary>
        /// 秒数转成时间文字：HourMinuteSecond 为 "时:分:秒"，各两位，如 "3725" 为 "01:02:05"
        /// </summary>
        public static string ConvertTimeFormat(string seconds, TimeFormatType type)
        {
            int total = int.Parse(seconds);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, total / 60 % 60, total % 60);
        }
    }
}
