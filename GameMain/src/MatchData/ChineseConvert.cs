/*
 * Converts simplified Chinese text to traditional one character at a time. The pair strings are
 * split once into a lookup map when the class is first used. ToTraditional then copies each
 * character, swapping in the map's traditional form where there is one. Words get no special
 * handling, so each character is looked up on its own, whatever its neighbours.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 简体转繁体：按字替换，表里是游戏文字里用到的、繁体写法不同的常用字，不在表里的字不变
/// </summary>
public static class ChineseConvert
{
    /// <summary>每项是"简繁"两个字</summary>
    static readonly string[] mPairs =
    {
        "击擊 进進 资資 戏戲 对對 开開 错錯 检檢 误誤 数數 载載 发發 动動 议議 启啟 协協 类類 闯闖 请請 处處",
        "压壓 关關 连連 当當 时時 据據 计計 测測 换換 颗顆 状狀 态態 结結 备備 准準 续續 无無 将將 题題 问問",
        "败敗 组組 确確 标標 条條 后後 为為 边邊 试試 规規 绝絕 终終 满滿 来來 断斷 敌敵 径徑 弹彈 复復 领領",
        "轮輪 设設 网網 络絡 级級 导導 务務 余餘 于於 频頻 隐隱 这這 运運 过過 输輸 许許 认認 视視 获獲 继繼",
        "线線 离離 点點 样樣 栈棧 币幣 场場 号號 台臺 双雙 删刪 会會 从從 黄黃 馈饋 间間 里裡 适適 达達 转轉",
        "赢贏 调調 识識 训訓 胜勝 练練 碍礙 码碼 环環 热熱 没沒 术術 报報 执執 异異 应應 图圖 吗嗎 参參 历歷",
        "别別 净淨 么麼 个個 让讓 红紅 绿綠 蓝藍 见見 说說 话話 语語 们們 东東 门門 长長 车車 书書 习習 钱錢",
        "体體 万萬 与與 两兩 乐樂 买買 卖賣 头頭 实實 写寫 师師 广廣 节節 讲講 记記 还還 选選 钟鐘 闭閉 难難",
        "页頁 顺順 预預 风風 飞飛 齐齊 龙龍 奖獎 励勵 赛賽 观觀 战戰 录錄 礼禮 账賬 户戶 权權 层層 产產 亲親",
        "伤傷 价價 众眾 优優 传傳 尔爾 岁歲 帮幫 库庫 归歸 总總 恶惡 惊驚 扫掃 护護 担擔 择擇 挥揮 损損 摆擺",
        "显顯 暂暫 机機 杀殺 杂雜 极極 构構 枪槍 档檔 桥橋 梦夢 欢歡 气氣 汉漢 灯燈 灵靈 烟煙 爱愛 现現 电電",
        "画畫 盖蓋 盘盤 种種 积積 称稱 稳穩 竞競 笔筆 签簽 简簡 纪紀 约約 纯純 纸紙 细細 织織 经經 给給 统統",
        "维維 综綜 缓緩 编編 缩縮 罚罰 罗羅 职職 联聯 脑腦 艺藝 药藥 虑慮 虽雖 补補 装裝 觉覺 览覽 订訂 讨討",
        "讯訊 论論 访訪 证證 评評 诉訴 词詞 译譯 诚誠 询詢 该該 详詳 读讀 谁誰 谈談 谢謝 负負 财財 责責 货貨",
        "质質 购購 贴貼 费費 赏賞 赚賺 赠贈 赶趕 跃躍 轻輕 较較 辅輔 辆輛 远遠 违違 迟遲 递遞 遗遺 邮郵 释釋",
        "针針 钢鋼 钻鑽 铁鐵 银銀 链鏈 销銷 锁鎖 键鍵 镜鏡 闪閃 闲閒 闻聞 阅閱 队隊 阶階 际際 陆陸 险險 随隨",
        "静靜 顶頂 项項 须須 顾顧 顿頓 颜顏 额額 饭飯 馆館 验驗 鱼魚 鸟鳥 鸡雞 齿齒 冲衝 汇匯",
    };

    /// <summary>
    /// Filled by Build during static initialization, so every call to ToTraditional shares the same
    /// map.
    /// </summary>
    static readonly Dictionary<char, char> mTraditional = Build();

    static Dictionary<char, char> Build()
    {
        Dictionary<char, char> map = new Dictionary<char, char>();
        foreach (string line in mPairs)
        {
            foreach (string pair in line.Split(' '))
            {
                // Each space-separated item is two characters, simplified then traditional; a
                // simplified character listed twice keeps the later mapping.
                map[pair[0]] = pair[1];
            }
        }
        return map;
    }

    /// <summary>简体字换成繁体字，如 "剩余:27" 为 "剩餘:27"</summary>
    public static string ToTraditional(string text)
    {
        // Capacity matches the input because every character maps to exactly one character; text
        // must not be null.
        StringBuilder sb = new StringBuilder(text.Length);
        foreach (char c in text)
        {
            char t;
            sb.Append(mTraditional.TryGetValue(c, out t) ? t : c);
        }
        return sb.ToString();
    }
}
