/*
 * Maps turret entity IDs to a team number, lane and tier through two static tables, one per map
 * layout. Each property builds a fresh dictionary on every read, so a caller that edits the result
 * changes only its own copy. The team, lane and tier of every entry match the display names that
 * GameData.setMap writes for the same IDs, with team 0 matching the Blue names and team 1 the
 * Purple names.
 */
namespace Stats.DataModel
{
    public class TurretDefinitionDictionary : DefinitionDictionary<TurretDefinition>
    {
        /// <summary>
        /// Holds 24 entries with contiguous keys 0x40000001 to 0x40000018: for each team, outer,
        /// inner and inhibitor turrets in three lanes, plus two nexus turrets and one platform
        /// turret.
        /// </summary>
        public static TurretDefinitionDictionary SRTurrets_129
        {
            get
            {
                var ret = new TurretDefinitionDictionary();

                ret[0x40000001] = new TurretDefinition(0, "Bottom", "Outer");
                ret[0x40000002] = new TurretDefinition(0, "Bottom", "Inner");
                ret[0x40000003] = new TurretDefinition(0, "Bottom", "Inhibitor");
                
                ret[0x40000004] = new TurretDefinition(1, "Bottom", "Outer");
                ret[0x40000005] = new TurretDefinition(1, "Bottom", "Inner");
                ret[0x40000006] = new TurretDefinition(1, "Bottom", "Inhibitor");

                ret[0x40000007] = new TurretDefinition(0, "Mid", "Outer");
                ret[0x40000008] = new TurretDefinition(0, "Mid", "Inner");
                ret[0x40000009] = new TurretDefinition(0, "Mid", "Inhibitor");
                
                // Nexus turrets use the lane field, Top or Bottom, to tell the pair apart, and
                // their tier is Nexus.
                ret[0x4000000A] = new TurretDefinition(0, "Top", "Nexus" );
                ret[0x4000000B] = new TurretDefinition(0, "Bottom", "Nexus");
                
                ret[0x4000000C] = new TurretDefinition(1, "Mid", "Outer");
                ret[0x4000000D] = new TurretDefinition(1, "Mid", "Inner");
                ret[0x4000000E] = new TurretDefinition(1, "Mid", "Inhibitor");

                ret[0x4000000F] = new TurretDefinition(1, "Top", "Nexus");
                ret[0x40000010] = new TurretDefinition(1, "Bottom", "Nexus");

                // Platform entries carry an empty tier string.
                ret[0x40000011] = new TurretDefinition(0, "Platform", "");
                ret[0x40000012] = new TurretDefinition(1, "Platform", "");

                ret[0x40000013] = new TurretDefinition(0, "Top", "Outer");
                ret[0x40000014] = new TurretDefinition(0, "Top", "Inner");
                ret[0x40000015] = new TurretDefinition(0, "Top", "Inhibitor");
                
                ret[0x40000016] = new TurretDefinition(1, "Top", "Outer");
                ret[0x40000017] = new TurretDefinition(1, "Top", "Inner");
                ret[0x40000018] = new TurretDefinition(1, "Top", "Inhibitor");
                
                return ret;
            }
        }

        /// <summary>
        /// Holds 12 entries with keys 0x40000001 to 0x4000000C. The IDs are not grouped by team:
        /// 0x40000002 is team 1, for example, while 0x40000004 is team 0.
        /// </summary>
        public static TurretDefinitionDictionary TTTurrets_129
        {
            get
            {
                var ret = new TurretDefinitionDictionary();

                ret[0x40000001] = new TurretDefinition(0, "Bottom", "Outer");
                ret[0x40000002] = new TurretDefinition(1, "Bottom", "Inner");
                ret[0x40000003] = new TurretDefinition(1, "Bottom", "Outer");

                ret[0x40000004] = new TurretDefinition(0, "Bottom", "Inner");
                ret[0x40000005] = new TurretDefinition(0, "Top", "Inner");
                ret[0x40000006] = new TurretDefinition(0, "Top", "Outer");

                ret[0x40000007] = new TurretDefinition(1, "Top", "Inner");
                ret[0x40000008] = new TurretDefinition(1, "Top", "Outer");

                // Here the lane field is Nexus and the tier is empty, because each team has one
                // entry of this kind.
                ret[0x40000009] = new TurretDefinition(0, "Nexus", "");
                ret[0x4000000A] = new TurretDefinition(1, "Nexus", "");

                ret[0x4000000B] = new TurretDefinition(0, "Platform", "");
                ret[0x4000000C] = new TurretDefinition(1, "Platform", "");

                return ret;
            }
        }
    }
}
