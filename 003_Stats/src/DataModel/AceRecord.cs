namespace Stats.DataModel
{
    /// <summary>
    /// One ace: from the kill that left the team all dead to the first respawn.
    /// </summary>
    public class AceRecord
    {
        public int Number { get; set; }
        public float StartTime { get; set; }
        public float EndTime { get; set; }
        public float TotalTime { get { return EndTime - StartTime; } }

        public AceRecord(int number, float start, float end)
        {
            Number = number;
            StartTime = start;
            EndTime = end;
        }
    }
}
