namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class GuildTask
    {
    }
}
