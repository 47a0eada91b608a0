/*
 * Holds per-map entity IDs for nexuses, inhibitors and spawners, split into blue and purple lists
 * with combined lists alongside. Setters are protected, so only the static map properties fill an
 * instance, and each access builds a new MapData whose lists a caller can change without affecting
 * later accesses. GameType is never assigned here and keeps its default.
 */
using System.Collections.Generic;

namespace Stats.DataModel
{
    public class MapData
    {
        public string Name { get; protected set; }
        public GameType GameType { get; protected set; }
        
        public List<uint> BlueSpawnerIDs { get; protected set; }
        public List<uint> PurpleSpawnerIDs { get; protected set; }
        public List<uint> SpawnerIDs { get; protected set; }

        public uint BlueNexusID { get; protected set; }
        public uint PurpleNexusID { get; protected set; }

        public List<uint> BlueInhibitorIDs { get; protected set; }
        public List<uint> PurpleInhibitorIDs { get; protected set; }
        public List<uint> InhibitorIDs { get; protected set; }

        public List<uint> ControlPointIDs { get; protected set; }

        /// <summary>
        /// Starts every list empty and both nexus IDs at 0, which is all the Crystal Scar map
        /// keeps.
        /// </summary>
        public MapData()
        {
            BlueInhibitorIDs = new List<uint>();
            BlueNexusID = 0;
            BlueSpawnerIDs = new List<uint>();

            PurpleInhibitorIDs = new List<uint>();
            PurpleNexusID = 0;
            PurpleSpawnerIDs = new List<uint>();

            InhibitorIDs = new List<uint>();
            SpawnerIDs = new List<uint>();
            ControlPointIDs = new List<uint>();
        }

        public static MapData SummonersRiftMap
        {
            get
            {
                MapData map = new MapData();
                map.Name = "Summoner's Rift";

                map.BlueNexusID = 4294540725;
                map.PurpleNexusID = 4293929999;

                // These assignments replace the constructor's empty team lists, while the combined
                // lists keep their constructor instances and are appended to below.
                map.BlueSpawnerIDs = new List<uint>() { 4293604940, 4290212209, 4283676726 };
                map.BlueInhibitorIDs = new List<uint>() { 4291968062, 4283048177, 4287824865 };

                map.PurpleSpawnerIDs = new List<uint>() { 4293281749, 4290380008, 4284402095 };
                map.PurpleInhibitorIDs = new List<uint>() { 4284978128, 4294938399, 4280724495 };

                // The combined lists hold the purple IDs first and then the blue ones, six entries
                // each here.
                map.InhibitorIDs.AddRange(map.PurpleInhibitorIDs);
                map.InhibitorIDs.AddRange(map.BlueInhibitorIDs);

                map.SpawnerIDs.AddRange(map.PurpleSpawnerIDs);
                map.SpawnerIDs.AddRange(map.BlueSpawnerIDs);

                return map;
            }
        }

        public static MapData TwistedTreelineMap
        {
            get
            {
                var map = new MapData();
                map.Name = "Twisted Treeline";

                map.BlueNexusID = 4294540725;
                map.PurpleNexusID = 4293929999;

                // Each team list is the first and third entry of the matching Summoner's Rift
                // list, which gives two per team and four in each combined list.
                map.BlueSpawnerIDs = new List<uint>() { 4293604940, 4283676726 };
                map.BlueInhibitorIDs = new List<uint>() { 4291968062, 4287824865 };

                map.PurpleSpawnerIDs = new List<uint>() { 4293281749, 4284402095 };
                map.PurpleInhibitorIDs = new List<uint>() { 4284978128, 4280724495 };

                map.InhibitorIDs.AddRange(map.PurpleInhibitorIDs);
                map.InhibitorIDs.AddRange(map.BlueInhibitorIDs);

                map.SpawnerIDs.AddRange(map.PurpleSpawnerIDs);
                map.SpawnerIDs.AddRange(map.BlueSpawnerIDs);

                return map;
            }
        }

        public static MapData CrystalScarMap
        {
            get
            {
                // Only the name is set; both nexus IDs stay 0 and every ID list stays empty, so
                // list lookups against this map find nothing.
                return new MapData() { Name = "Crystal Scar" };
            }
        }
    }
}
