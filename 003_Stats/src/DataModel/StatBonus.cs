namespace Stats.DataModel
{
    /// <summary>
    /// A bonus to one stat, flat or per level.
    /// </summary>
    public class StatBonus
    {
        public float BonusValue { get; set; }
        public bool IsPerLevel { get; set; }
        public LevelType PerLevelType { get; set; }
        public StatKey Key { get; set; }
    }
}
