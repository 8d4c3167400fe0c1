namespace WelbeDex.Classes.Utils
{
    public static class GameUtils
    {
    }
}
