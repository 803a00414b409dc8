/// <summary>
/// Enemy behaviour states.
/// </summary>
public enum AIState
{
    Stop,           // 罢工状态
    Patrol,         // 巡逻状态
    ChasingPlayer,  // 追击状态
    Attacking,      // 攻击状态
    Dead,            //死亡状态
}
