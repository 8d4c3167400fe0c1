namespace WelbeDex.Classes.Public
{
    /// <summary>
    /// The ground tile's width under the name MultiDungeonsController gives it: the same value as
    /// the dungeon data's Ground.GroundWidth.
    /// </summary>
    public static class Ground
    {
        public static float GroundWidth { get { return DataDesc.Serialize.Ground.GroundWidth; } }
    }
}
