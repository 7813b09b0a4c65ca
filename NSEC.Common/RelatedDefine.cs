namespace NSEC.Common
{
    /// <summary>
    /// Stored numerically, so existing values must keep their numbers.
    /// </summary>
    public enum WebRelated
    {
        UnRelated = 0,      //跟工作无关
        Related = 1,        //跟工作有关
        /// <summary>
        /// Unknown is 2, not 0. A default(WebRelated) therefore reads as UnRelated.
        /// </summary>
        Unknown = 2,        //未知的状态（这个状态其实是值得关注的，比如说收到邮件后，下载的附件，不相关状态就可能是一个分界点，需要处理）
    }

    /// <summary>
    /// Here, unlike WebRelated, Unknown is 0, so an unset value reads as Unknown.
    /// </summary>
    public enum WebType
    {
        Unknown = 0,        //未知
        Video = 1,          //视频
        Novel = 2,          //小说
        Game = 3,           //游戏
        Shopping = 4,       //购物
        Forum = 5,          //论坛
    }
}
