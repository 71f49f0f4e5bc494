/*
 * Static helpers for UI code: time text, picking a language segment from "CN|English" config text,
 * item names and descriptions from the config tables, text width, resource checks, the Unix time,
 * and greying images. GetItemName and GetItemDes read rows through TableManager, so the tables
 * must be loaded first.
 */
using System;
using Config;
using UnityEngine;
using UnityEngine.UI;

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
            // int.Parse throws on non-numeric text; hours do not wrap, so 90000 gives "25:00:00".
            int total = int.Parse(seconds);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, total / 60 % 60, total % 60);
        }

        /// <summary>
        /// 配置里的文字写成 "中文|English"，按语言取一段，默认中文；没有 "|" 的文字各语言都是它本身。
        /// 如 "一杆清台|Clearance" 英文为 "Clearance"
        /// </summary>
        public static string ReturnTxt(this string txt, LanguageType type = LanguageType.CN)
        {
            string[] parts = txt.Split('|');
            // Math.Min clamps the index to the last segment, so text without "|" returns itself
            // for English: "Clearance" splits into one part, and the index is min(1, 0) = 0.
            return parts[Math.Min((int)type, parts.Length - 1)];
        }

        /// <summary>道具名（当前语言）；没有这个道具为 ""</summary>
        public static string GetItemName(int itemId)
        {
            Item item = TableManager.Instance.GetTableItem<Item>((uint)itemId);
            // ReturnTxt is called without a language, so the CN segment is returned.
            return item == null ? "" : ReturnTxt(item.Name);
        }

        /// <summary>道具描述（当前语言）；没有这个道具为 ""</summary>
        public static string GetItemDes(int itemId)
        {
            Item item = TableManager.Instance.GetTableItem<Item>((uint)itemId);
            return item == null ? "" : ReturnTxt(item.Des);
        }

        /// <summary>把文字放进 text，并把它的宽度设成文字的宽度</summary>
        public static void CalcLengthOfText(string txt, Text text)
        {
            // The text is assigned before preferredWidth is read, so the width is measured for the
            // new text; the height is kept.
            text.text = txt;
            RectTransform rect = text.rectTransform;
            rect.sizeDelta = new Vector2(text.preferredWidth, rect.sizeDelta.y);
        }

        /// <summary>
        /// 玩家的资源是否够 count：type 是道具 Id，1 金币、3 体力
        /// </summary>
        public static bool ReturnPropertyEnough(int type, int count)
        {
            int have = 0;
            // Any other type leaves have at 0, so the result is true only when count is zero or
            // less.
            if (type == 1)
            {
                have = PlayerModule.Instance.Coin;
            }
            else if (type == 3)
            {
                have = PlayerModule.Instance.Power;
            }
            return have >= count;
        }

        /// <summary>当前时间，从 1970-01-01 UTC 起的秒数</summary>
        public static long ReturnTimeNow()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>图片置灰或恢复原色（保留透明度）</summary>
        public static void SetImgGreyState(Image img, bool isGrey)
        {
            float c = isGrey ? 0.5f : 1f;
            // RGB is set outright rather than scaled, so a tinted image comes back white; alpha is
            // kept.
            img.color = new Color(c, c, c, img.color.a);
        }
    }
}
