/// <summary>
/// 机器人状态：起飞说话、去左边说话、去右边说话、左边待机、右边待机
/// </summary>
public enum RobootState
{
    /// <summary>
    /// Values run 0 to 4 in this order; State_StartAndSpeak is default(RobootState).
    /// </summary>
    State_StartAndSpeak,
    State_ToLeftAndSpeak,
    State_ToRightAndSpeak,
    State_IdleLeft,
    State_IdleRight,
}
