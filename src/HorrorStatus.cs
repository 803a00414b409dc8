/// <summary>
/// Scripted scare events; None allows item pickup.
/// </summary>
public enum HorrorStatus
{
    None,//没有事件
    TV,//电视
    Paiting,//画作
    YuShi,//寓尸
    ShowObject//尸体场景
}
