namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class ShootBatEvent : BaseEvent
    {
    }
}
