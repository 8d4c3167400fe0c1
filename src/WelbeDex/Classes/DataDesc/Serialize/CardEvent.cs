namespace WelbeDex.Classes.DataDesc.Serialize
{
    public class CardEvent : BaseEvent
    {
    }
}
