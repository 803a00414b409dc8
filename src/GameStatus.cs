/// <summary>
/// Overall game flow states.
/// </summary>
public enum GameStatus
{
    Start,//开始
    Play,//游戏中
    Pause,//暂停
    Dialog,//对话中
    Tools,//使用道具
    Dead //死亡状态
}
