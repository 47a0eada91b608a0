using System.Collections.Generic;

namespace Stats.DataModel
{
    /// <summary>
    /// Entity ID to display name.
    /// </summary>
    public class EntityNameTable : Dictionary<uint, string>
    {
    }
}
