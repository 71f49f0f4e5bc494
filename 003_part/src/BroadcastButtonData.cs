/// <summary>
/// Tip codes for broadcast messages. The values are part of the message protocol, so existing
/// numbers must stay as they are.
/// </summary>
public enum EBroadcastMessage
{
    NONE = 0,           //无期状态
    //--6.提示--
    SELECTPOTE = 1,     //请选择好颜色球
    HITINCON = 2,       //请打自己方球
    TURNOPPO = 3,       //请对方击球
    NULLHIT = 4,        //超时没打对方球	（只扣罚球）
    HITATONY = 5,       //请打己方球	（只扣犯规球）
    WHITEBALLIN = 6,    //白球进洞
    HITERROR = 7,       //首先杀到错误球	（扣犯规球、罚球）
    OVERTIME = 8,       //超时	（只扣罚球）
    SELECTPOTEERROR = 9,    //您选择错误颜色球
    OPPOFAULT = 10,           //您对方犯规
    STARTHITATNOY = 11,       //您请连打己方球
    OPPODISCONTENT = 12,      //对方已经断线，请等待服务器判决
    HITINSCORE = 13,          //请打自己的球
    NULLHITSCORE = 14,        //见空杆犯规
    HITERRORSCORE = 15,       //首先杀到错球的犯规判决
    WHITEBALLINSCORE = 16,    //白球落袋犯规
    CONHITREDSCORE = 17,      //连续2杆打对方的球犯规
    ERRORBALLIN = 18,         //打进错球犯规
    OVERTIMESCORE = 19,       //思考时间超时
}

/// <summary>
/// Effect codes with gaps (19, 32, 39); new entries must not reuse a number that is already in use.
/// </summary>
public enum EBroadcastEffect
{
    RELEASE = 1,      //开球
    FILLING = 2,      //充实球
    BORROW1 = 3,      //借位1
    BORROW2 = 4,      //借位2
    COMBINE = 5,      //组合球
    HOLLOW = 6,      //空心球
    DOUBLEBALL = 7,   //双重球
    THREEBALL = 8,    //三重球	
    MOREBALL = 9,    //多重球
    LINK2 = 10,        //连击2
    LINK3 = 11,        //连击3
    LINK4 = 12,        //连击4
    LINK5 = 13,        //连击5
    LINK6 = 14,        //连击6
    LINK7 = 15,        //连击7
    ONECLEAR = 16,   //一杆清台
    PERFECTLINK = 17,  //完美连击
    STRONGLY = 18,    //绝妙
    PERFECTIN = 20,   //完美球
    ALMOSTIN = 21,    //险球
    LUCKIN = 26,     //幸运球
    CONNOTPOTE = 27,  //连续未进球
    WHITEIN = 28,     //白球入袋
    BLACKEIGHTIN = 30,    //落黑8球
    HITFEEBLY = 33,    //软杆

    /// <summary>
    /// A separate code from BLACKEIGHTIN for the push-shot variant.
    /// </summary>
    BLACKEIGHTIN2 = 34,   //落黑8球 推杆

    INFINITELINK = 35,    //魔术师
    INFINITEBASE = 36,     //破脸
    INFINITEDOUBLE = 37,    //双星

    SNKLINK = 38,          //斯诺克连击效果
    SNKSUPERSCORE = 40,    //【超级分数】
    SNKBESUPERSCORE = 41,  //【超越了】
    SNKADDMATCH = 42,      //【再接再砺】
    BONUSCOMBO = 43,       //【分数彩金】大奖
    GOLDNINE = 44,         //【幸运彩金】金九
    BIGGOLD = 45,          //【三十六计】大奖
    SMALLGOLD = 46,        //【顺手牵羊】中奖
    //--6.提示--
    SELFSTART = 47,       //就你了 我选你，轮到你开球

    SURPASSSELF1 = 22,     //斯诺克 我方分数超越
    SURPASSOTHER1 = 23,    //斯诺克 对方分数超越
    SNKSELFSCORERISE = 24, //斯诺克 我方分数上升
    SNKOPPOSCORERISE = 25, //斯诺克 对方分数上升
    ContinueNotInNum = 29, //连续未进球次数
    ImpactNoEdge = 31,     //未碰库
}

/// <summary>
/// Warning tip codes; their numbering is independent of the other two enums.
/// </summary>
public enum EBroadcastWarnTip
{
    CONFAULT = 1,               //提示，连续犯规x次	
    CONMAXFAULTSELF = 2,        //提示，连续犯规已达最大值，这次犯规对方得分
    CONMAXFAULTOPPO = 3,        //提示，连续犯规已达最大值，对方连续犯规，你得分
    SELFSTART = 4,              //轮到我方开球了
    OPPOSTART = 5,              //轮到对方开球了
    TURNSELF = 6,               //轮到我方击球了
    SELECTPOTE = 7,             //请选择好颜色球  
    FREEHITBALL = 8,                //请彩球随意击打一颗红球
    LETCUE = 9,                     //让杆
    SNKFAULTEND = 10,               //【接触犯规结束】
    SNKYIELDENDSCORE = 11,          //【让分达标达标退出】
    SNKYIELDENDCOUNT = 12,          //【让杆次数达标结束】
}
