namespace Stats.DataModel
{
    /// <summary>
    /// An interface for a definition that has an EffectDefinition
    /// </summary>
    public interface IEffectDefinition
    {
        /// <summary>
        /// Get the attached EffectDefinition
        /// </summary>
        EffectDefinition GetEffectDefinition();
    }
}
