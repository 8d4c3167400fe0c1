namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class BossEvent : BaseEvent
    {
    }
}
