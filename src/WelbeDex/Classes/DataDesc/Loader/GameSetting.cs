public class GameSetting
{
}
