/// <summary>
/// The button of a shop obstacle; SettingMenu selects a obstacle it has just unlocked through it.
/// </summary>
public class ButtonCheckObstacle : ButtonCheckSetting
{
}
