/*
 * Builds the analysed view of one replay. It reads every message once, picks the definition tables
 * for the client version, and chooses the map from the number of turret spawn messages. It then
 * fills an entity name table from fixed map IDs and from spawn messages. The constructor fixes the
 * order of these steps, because map detection needs the message dump and the name refresh needs
 * the map and the names stored for it. The lookup methods resolve boxed IDs against the name table
 * or the definition tables, and the team lists are built lazily from champion spawn messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Messages;

namespace Stats.DataModel
{
    public class GameData
    {
        protected BreakdownInfoBase _breakdownInfo;

        private List<PlayerInfo> _blueTeam;
        private List<PlayerInfo> _purpleTeam;
        /// <summary>
        /// Filled first by setMap and then by RefreshNameTable. A later write for the same ID
        /// replaces the earlier one, except for turrets that already have a name.
        /// </summary>
        public EntityNameTable NameTable { get; protected set; }

        public LolMessageDump MessageDump { get; protected set; }
        public MapData Map { get; protected set; }
        
        public ChampionDefinitionDictionary ChampionDefs { get; protected set; }
        public PowerDefinitionDictionary PowerDefs { get; protected set; }
        public RuneDefinitionDictionary RuneDefs { get; protected set; }
        public MasteryDefinitionDictionary MasteryDefs { get; protected set; }
        public ItemDefinitionDictionary ItemDefs { get; protected set; }
        public EffectDefinitionDictionary EffectDefs { get; protected set; }

        public string ClientVersion
        {
            get
            {
                return replayFile.clientVersion;
            }
        }
        protected Utils.ReplayFile replayFile { get; set; }

        public IEnumerable<PlayerInfo> BlueTeam
        {
            get
            {
                if (_blueTeam == null)
                {
                    // Built on first read from champion spawn messages whose Team byte is 1. Later
                    // reads return the same cached list.
                    _blueTeam = (from csm in MessageDump.OfType<ChampionSpawnMessage>()
                                 where csm.Team == 1
                                 select new PlayerInfo(csm.SpawnedEntityID, this)).ToList();
                }

                return _blueTeam;
            }
        }
        public IEnumerable<PlayerInfo> PurpleTeam
        {
            get
            {
                if (_purpleTeam == null)
                {
                    // Same lazy pattern as BlueTeam, keeping spawn messages whose Team byte is 0.
                    _purpleTeam = (from csm in MessageDump.OfType<ChampionSpawnMessage>()
                                   where csm.Team == 0
                                   select new PlayerInfo(csm.SpawnedEntityID, this)).ToList();
                }

                return _purpleTeam;
            }
        }

        public BreakdownInfoBase BreakdownStats { get { return _breakdownInfo; } }

        public GameData(Utils.ReplayFile lrffile)
        {
            // Order matters. setDictionaries reads ClientVersion from replayFile. setMap counts
            // turret spawns in MessageDump and writes into NameTable, so both must exist first.
            // RefreshNameTable reads Map and the spawner and turret names that setMap stored.
            replayFile = lrffile;

            MessageDump = replayFile.GetMessages(true);
            // Throws NotSupportedException for an unlisted client version, so construction stops
            // before any names are built.
            setDictionaries();

            NameTable = new EntityNameTable();
            setMap();
            _breakdownInfo = Map.Name == "Summoner's Rift" ? new SRBreakdownInfo(this) : new BreakdownInfoBase(this);
            RefreshNameTable();

        }

        /// <summary>
        /// A boxed uint is looked up in NameTable. A boxed int is looked up in the definition
        /// tables in a fixed order. Any other value, or any miss, falls back to value.ToString().
        /// </summary>
        public object LookupReference(object value)
        {

            try
            {
                // Unboxing needs the exact type, so a boxed int throws InvalidCastException here
                // and the empty catch moves on to the int path. A boxed uint that is missing from
                // NameTable fails the int cast the same way, so 0x40000099 comes back as
                // "1073741977".
                uint ent = (uint)value;

                if (NameTable.ContainsKey(ent))
                    return NameTable[ent];
            }
            catch { }
            try
            {
                int id = (int)value;
                
                // The first table that holds the ID wins, so an ID present in both ChampionDefs
                // and ItemDefs returns the champion definition.
                if (ChampionDefs.ContainsKey(id))
                    return ChampionDefs[id];
                else if (PowerDefs.ContainsKey(id))
                    return PowerDefs[id];
                else if (RuneDefs.ContainsKey(id))
                    return RuneDefs[id];
                else if (MasteryDefs.ContainsKey(id))
                    return MasteryDefs[id];
                else if (ItemDefs.ContainsKey(id))
                    return ItemDefs[id];
                else if (EffectDefs.ContainsKey(id))
                    return EffectDefs[id];


            }
            catch { }

            return value.ToString();
        }

        /// <summary>
        /// Uses the same casts and lookup order as LookupReference but returns the definition's
        /// Name, so a table added to one method needs adding to the other for their results to
        /// agree.
        /// </summary>
        public string GetRefName(object value)
        {
            try
            {
                uint ent = (uint)value;

                if (NameTable.ContainsKey(ent))
                    return NameTable[ent];
            }
            catch { }
            try
            {
                int id = (int)value;

                if (ChampionDefs.ContainsKey(id))
                    return ChampionDefs[id].Name;
                else if (PowerDefs.ContainsKey(id))
                    return PowerDefs[id].Name;
                else if (RuneDefs.ContainsKey(id))
                    return RuneDefs[id].Name;
                else if (MasteryDefs.ContainsKey(id))
                    return MasteryDefs[id].Name;
                else if (ItemDefs.ContainsKey(id))
                    return ItemDefs[id].Name;
                else if (EffectDefs.ContainsKey(id))
                    return EffectDefs[id].Name;


            }
            catch { }

            return value.ToString();
        }

        private void setDictionaries()
        {
            // The match is on the exact version string. Versions 129 to 132 take every table from
            // the 132 instances. Versions 133 to 138 keep the 132 champion, power, rune and effect
            // tables but switch masteries and items to the 133 instances.
            switch (ClientVersion)
            {
                case "1.0.0.129":
                case "1.0.0.130":
                case "1.0.0.131":
                case "1.0.0.132":
                    ChampionDefs = ChampionDefinitionDictionary.Instance132;
                    PowerDefs = PowerDefinitionDictionary.Instance132;
                    RuneDefs = RuneDefinitionDictionary.Instance132;
                    MasteryDefs = MasteryDefinitionDictionary.Instance132;
                    ItemDefs = ItemDefinitionDictionary.Instance132;
                    EffectDefs = EffectDefinitionDictionary.Instance132;
                    break;
                case "1.0.0.133":
                case "1.0.0.134":
                case "1.0.0.135":
                case "1.0.0.136":
                case "1.0.0.137":
                case "1.0.0.138":
                    ChampionDefs = ChampionDefinitionDictionary.Instance132;
                    PowerDefs = PowerDefinitionDictionary.Instance132;
                    RuneDefs = RuneDefinitionDictionary.Instance132;
                    MasteryDefs = MasteryDefinitionDictionary.Instance133;
                    ItemDefs = ItemDefinitionDictionary.Instance133;
                    EffectDefs = EffectDefinitionDictionary.Instance132;
                    break;
                default:
                    throw new NotSupportedException("This client version is not yet supported");
            }
        }

        private void setMap()
        {

            // The turret spawn count is the only signal for the map. More than 20 selects
            // SummonersRiftMap, exactly 12 selects TwistedTreelineMap, and any other count, such
            // as 0 or 15, falls to CrystalScarMap.
            int turretSpawnCount = MessageDump.OfType<TurretSpawnMessage>().Count();

            if (turretSpawnCount > 20)
            {
                Map = MapData.SummonersRiftMap;

                // Each inhibitor and spawner ID array on this map must hold indexes 0 to 2. The
                // spawner names take the form Spawner, then team, then a three-letter lane, which
                // RefreshNameTable slices when it names minions.
                NameTable[Map.BlueInhibitorIDs[0]] = "Blue Top Inhibitor";
                NameTable[Map.BlueInhibitorIDs[1]] = "Blue Mid Inhibitor";
                NameTable[Map.BlueInhibitorIDs[2]] = "Blue Bottom Inhibitor";
                NameTable[Map.PurpleInhibitorIDs[0]] = "Purple Top Inhibitor";
                NameTable[Map.PurpleInhibitorIDs[1]] = "Purple Mid Inhibitor";
                NameTable[Map.PurpleInhibitorIDs[2]] = "Purple Bottom Inhibitor";

                NameTable[Map.BlueSpawnerIDs[0]] = "SpawnerBlueTop";
                NameTable[Map.BlueSpawnerIDs[1]] = "SpawnerBlueMid";
                NameTable[Map.BlueSpawnerIDs[2]] = "SpawnerBlueBot";
                NameTable[Map.PurpleSpawnerIDs[0]] = "SpawnerPurpleTop";
                NameTable[Map.PurpleSpawnerIDs[1]] = "SpawnerPurpleMid";
                NameTable[Map.PurpleSpawnerIDs[2]] = "SpawnerPurpleBot";

                NameTable[Map.BlueNexusID] = "Blue Nexus";
                NameTable[Map.PurpleNexusID] = "Purple Nexus";

                // These fixed turret names win over the names in turret spawn messages, because
                // RefreshNameTable skips IDs that already have a name.
                NameTable[0x40000001] = "Blue Bottom Outer Turret";
                NameTable[0x40000002] = "Blue Bottom Inner Turret";
                NameTable[0x40000003] = "Blue Bottom Inhibitor Turret";
                NameTable[0x40000004] = "Purple Bottom Outer Turret";
                NameTable[0x40000005] = "Purple Bottom Inner Turret";
                NameTable[0x40000006] = "Purple Bottom Inhibitor Turret";
                NameTable[0x40000007] = "Blue Mid Outer Turret";
                NameTable[0x40000008] = "Blue Mid Inner Turret";
                NameTable[0x40000009] = "Blue Mid Inhibitor Turret";
                NameTable[0x4000000A] = "Blue Top Nexus Turret";
                NameTable[0x4000000B] = "Blue Bottom Nexus Turret";
                NameTable[0x4000000C] = "Purple Mid Outer Turret";
                NameTable[0x4000000D] = "Purple Mid Inner Turret";
                NameTable[0x4000000E] = "Purple Mid Inhibitor Turret";
                NameTable[0x4000000F] = "Purple Top Nexus Turret";
                NameTable[0x40000010] = "Purple Bottom Nexus Turret";
                NameTable[0x40000011] = "Blue Platform Turret";
                NameTable[0x40000012] = "Purple Platform Turret";

                NameTable[0x40000013] = "Blue Top Outer Turret";
                NameTable[0x40000014] = "Blue Top Inner Turret";
                NameTable[0x40000015] = "Blue Top Inhibitor Turret";
                NameTable[0x40000016] = "Purple Top Outer Turret";
                NameTable[0x40000017] = "Purple Top Inner Turret";
                NameTable[0x40000018] = "Purple Top Inhibitor Turret";

            }
            else if (turretSpawnCount == 12)
            {
                Map = MapData.TwistedTreelineMap;

                NameTable[Map.BlueInhibitorIDs[0]] = "Blue Top Inhibitor";
                NameTable[Map.BlueInhibitorIDs[1]] = "Blue Bottom Inhibitor";

                NameTable[Map.PurpleInhibitorIDs[0]] = "Purple Top Inhibitor";
                NameTable[Map.PurpleInhibitorIDs[1]] = "Purple Bottom Inhibitor";

                NameTable[Map.BlueSpawnerIDs[0]] = "SpawnerBlueTop";
                NameTable[Map.BlueSpawnerIDs[1]] = "SpawnerBlueBot";
                NameTable[Map.PurpleSpawnerIDs[0]] = "SpawnerPurpleTop";
                NameTable[Map.PurpleSpawnerIDs[1]] = "SpawnerPurpleBot";

                // These IDs alternate between teams in the same order as TTTurrets_129.
                NameTable[0x40000001] = "Blue Bottom Outer Turret";
                NameTable[0x40000002] = "Purple Bottom Inner Turret";
                NameTable[0x40000003] = "Purple Bottom Outer Turret";
                NameTable[0x40000004] = "Blue Bottom Inner Turret";
                NameTable[0x40000005] = "Blue Top Inner Turret";
                NameTable[0x40000006] = "Blue Top Outer Turret";
                NameTable[0x40000007] = "Purple Top Inner Turret";
                NameTable[0x40000008] = "Purple Top Outer Turret";
                NameTable[0x40000009] = "Blue Nexus Turret";
                NameTable[0x4000000A] = "Purple Nexus Turret";
                NameTable[0x4000000B] = "Blue Platform Turret";
                NameTable[0x4000000C] = "Purple Platform Turret";

            }
            else
            {
                // No fixed names are set for this map. Its turrets keep the names from their spawn
                // messages, and minions whose spawner has no name get SpawnerUnknownUnk.
                Map = MapData.CrystalScarMap;
            }

        }


        /// <summary>
        /// Walks the spawn messages in dump order and writes one name per spawned entity, with the
        /// format chosen by message type. Other message types add nothing. A projectile looks up
        /// its firer's name, so a firer that spawns later in the dump appears by its numeric ID.
        /// </summary>
        private void RefreshNameTable()
        {
            foreach (var spawnMessage in MessageDump.OfType<SpawnMessage>())
            {
                if (spawnMessage is ChampionSpawnMessage)
                {
                    var champMsg = spawnMessage as ChampionSpawnMessage;
                    // Written as ChampionName/SummonerName. If the payload was too short to carry
                    // a champion name, ChampionName is null and string.Format renders it as empty,
                    // giving /SummonerName.
                    NameTable[spawnMessage.SpawnedEntityID] = string.Format("{0}/{1}", champMsg.ChampionName, champMsg.SummonerName);
                }
                else if (spawnMessage is TurretSpawnMessage)
                {
                    if (!NameTable.ContainsKey(spawnMessage.SpawnedEntityID)) //We'll leave the Named turrets alone if they have them, and fix the game one for ones they don't.
                    {
                        var turretMsg = spawnMessage as TurretSpawnMessage;

                        NameTable[spawnMessage.SpawnedEntityID] = turretMsg.Name;
                    }
                }
                else if (spawnMessage is MinionSpawnMessage)
                {
                    var minionMsg = spawnMessage as MinionSpawnMessage;
                    string spawnerName = "";

                    // The SpawnerUnknownUnk fallback keeps the two Substring calls below in range.
                    if (NameTable.ContainsKey(minionMsg.SpawnerID))
                    {
                        spawnerName = NameTable[minionMsg.SpawnerID];
                    }
                    else
                    {
                        spawnerName = "SpawnerUnknownUnk";
                    }

                    // An ID outside 0 to 4 still casts, and ToString then prints its number
                    // instead of an enum name.
                    MinionType type = (MinionType)minionMsg.MinionTypeID;

                    // Joins the type, the wave, the four letters after Spawner, the spawner's last
                    // three letters, a dash and the minion ID's last two hex digits. Type 2, wave
                    // 5, spawner SpawnerBlueMid and ID 0x4000ab12 give SIEGE5BlueMid-12, and a
                    // Purple spawner yields Purp. The spawner name needs at least 11 characters
                    // for Substring(7, 4).
                    NameTable[spawnMessage.SpawnedEntityID] = string.Format("{0}{1}{2}{3}-{4}",
                        type.ToString(),
                        minionMsg.Wave,
                        spawnerName.Substring(7, 4),
                        spawnerName.Substring(spawnerName.Length - 3),
                        minionMsg.SpawnedEntityID.ToString("x8").Substring(6));
                }
                else if (spawnMessage is MonsterSpawnMessage)
                {
                    var monsterMsg = spawnMessage as MonsterSpawnMessage;
                    // Keeps only the leading run of ASCII letters in Name1. The pattern can match
                    // nothing, so a name that starts with any other character gives an empty base
                    // name.
                    string name = System.Text.RegularExpressions.Regex.Match(monsterMsg.Name1, "[a-zA-Z]*").Value;

                    //This is Blue Side Monsters, for different maps
                    if (((monsterMsg.Camp <= 5) && Map.Name.Contains("Rift")) ||
                        ((Map.Name.Contains("Twisted")) && (monsterMsg.Camp % 2 == 1) && monsterMsg.Camp < 7))
                    {
                        // On Rift maps, camps up to 5 are Blue and camps 7 to 11 are Purple. On
                        // maps whose Name contains Twisted, odd camps below 7 are Blue and even
                        // camps below 7 are Purple. Camp 6 on a Rift map, or camp 8 on a Twisted
                        // map, gets no side suffix.
                        NameTable[spawnMessage.SpawnedEntityID] = name + " (Blue)";
                    }
                    //Purple Side Monsters
                    else if (((monsterMsg.Camp >= 7 && monsterMsg.Camp <= 11) && Map.Name.Contains("Rift")) ||
                             ((Map.Name.Contains("Twisted")) && (monsterMsg.Camp % 2 == 0) && monsterMsg.Camp < 7))
                    {
                        NameTable[spawnMessage.SpawnedEntityID] = name + " (Purple)";
                    }
                    else NameTable[spawnMessage.SpawnedEntityID] = name;
                }
                else if (spawnMessage is ProjectileSpawnMessage)
                {
                    var projMsg = spawnMessage as ProjectileSpawnMessage;

                    // Uses the firer's name if NameTable already has it, otherwise the firer ID in
                    // decimal, then Projectile and the projectile ID's last two hex digits. Firer
                    // 300 and projectile 0x400000ff give 300Projectileff.
                    if (NameTable.ContainsKey(projMsg.FirerID))
                        NameTable[spawnMessage.SpawnedEntityID] = string.Format("{0}Projectile{1}", NameTable[projMsg.FirerID], projMsg.SpawnedEntityID.ToString("x8").Substring(6));
                    else
                        NameTable[spawnMessage.SpawnedEntityID] = string.Format("{0}Projectile{1}", projMsg.FirerID, projMsg.SpawnedEntityID.ToString("x8").Substring(6));
                }
                else if (spawnMessage is PlaceableSpawnMessage)
                {
                    var placeMsg = spawnMessage as PlaceableSpawnMessage;

                    NameTable[spawnMessage.SpawnedEntityID] = string.Format("{0}{1}", placeMsg.Name1, placeMsg.PlaceableID.ToString("x8").Substring(6));
                }
            }
        }
    }
}
