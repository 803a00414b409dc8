/// <summary>
/// Categories of inventory items.
/// </summary>
public enum ItemType
{
    Key,//钥匙
    FlashLight,//手电筒
    Sensors,//传感器
    Slat,//盐块
    Battery,//电池
    SavePointPaper//存档点纸钱
}
