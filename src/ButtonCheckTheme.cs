/// <summary>
/// The button of a shop theme; SettingMenu selects a theme it has just unlocked through it.
/// </summary>
public class ButtonCheckTheme : ButtonCheckSetting
{
}
