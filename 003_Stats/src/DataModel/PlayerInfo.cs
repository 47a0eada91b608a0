/*
 * Rebuilds one player's state as it stood just before a cutoff time by scanning the game's message
 * dump. The constructor does the eager work: it splits the name-table entry into champion and
 * summoner names, finds slot, team slot and account ID, the champion definition, six inventory
 * slots, and minion, monster and turret kill counts. Summoner spells, runes, masteries, stats,
 * kills, deaths and assists are computed on first read and then cached. Every time filter uses
 * strict less-than against Timestamp, so a message stamped exactly at the cutoff is excluded.
 */
using Stats.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stats.DataModel
{
    public class PlayerInfo
    {
        /// <summary>
        /// Stay null until the matching property is first read; after that the filled collection is
        /// returned on every read, without rescanning the dump.
        /// </summary>
        private List<PowerDefinition> _summSpells;
        private Dictionary<RuneDefinition, int> _runes;
        private Dictionary<MasteryDefinition, int> _masteries;
        private StatDictionary _stats;

        /// <summary>
        /// Picks the first SummonerInfoMessage whose ActiveEntityID equals ID, or null if there is
        /// none; it is looked up again on every read because it is not cached.
        /// </summary>
        internal SummonerInfoMessage infoMessage
        {
            get
            {
                return Game.MessageDump.OfType<SummonerInfoMessage>().Where(summsg => summsg.ActiveEntityID == ID).FirstOrDefault();
            }
        }

        public int TeamSlot { get; protected set; }
        public int Slot { get; protected set; }
        public int AccountID { get; protected set; }
        public ChampionDefinition Definition { get; protected set; }
        public List<InventorySlot> Inventory { get; protected set; }
        public List<PowerDefinition> SummonerSpells
        {
            get
            {
                if (_summSpells == null)
                {
                    _summSpells = new List<PowerDefinition>();
                    // Spell IDs are mapped through Game.PowerDefs in the order the message lists
                    // them, so the list order follows the message.
                    foreach (int powerdefid in infoMessage.SummonerSpells)
                    {
                        _summSpells.Add(Game.PowerDefs[powerdefid]);
                    }
                }

                return _summSpells;
            }
        }

        public Dictionary<RuneDefinition, int> Runes
        {
            get
            {
                if (_runes == null)
                {
                    _runes = new Dictionary<RuneDefinition, int>();
                    // Keys are definitions rather than raw IDs; if two rune IDs map to the same
                    // definition, the later count overwrites the earlier one.
                    foreach (KeyValuePair<int, int> runeid in infoMessage.RuneCounts)
                    {
                        _runes[Game.RuneDefs[runeid.Key]] = runeid.Value;
                    }
                }

                return _runes;
            }
        }

        public Dictionary<MasteryDefinition, int> Masteries
        {
            get
            {
                if (_masteries == null)
                {
                    _masteries = new Dictionary<MasteryDefinition, int>();
                    // Builds masteries the same way as runes, from the info message's MasteryCount
                    // into Game.MasteryDefs.
                    foreach (KeyValuePair<int, int> masteryid in infoMessage.MasteryCount)
                    {
                        _masteries[Game.MasteryDefs[masteryid.Key]] = masteryid.Value;
                    }
                }

                return _masteries;
            }
        }
        public String Name { get; protected set; }
        public StatDictionary Stats
        {
            get
            {
                if (_stats == null)
                {
                    _stats = new StatDictionary(EntityStatDefinition.ChampionStatDef);
                    // Updates are replayed in dump order, so for each stat key the last update
                    // before the cutoff wins.
                    IEnumerable<StatUpdateMessage> statupds = Game.MessageDump.OfType<StatUpdateMessage>().Where(msg => msg.EntityID == ID && msg.Timestamp < Timestamp);
                    foreach (StatUpdateMessage msg in statupds)
                    {
                        foreach (var set in msg.Updates)
                        {
                            // The stat definition decides how the raw bytes are read; a value type
                            // not handled here leaves that key unchanged.
                            switch (_stats.Definition[set.Key].ValueType)
                            {
                                case MessageValueType.FLOAT:
                                    _stats[set.Key] = BitConverter.ToSingle(set.Value, 0);
                                    break;
                                case MessageValueType.INT:
                                    _stats[set.Key] = BitConverter.ToInt32(set.Value, 0);
                                    break;
                                case MessageValueType.UNK:
                                    // Stores both a float and an int reading of the same first
                                    // four bytes, so either reading can be used later.
                                    _stats[set.Key] = new UnknownStatValue(BitConverter.ToSingle(set.Value, 0), BitConverter.ToInt32(set.Value, 0));
                                    break;
                            }
                        }
                    }
                }

                return _stats;
            }
        }

        public float AP
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_AP];
            }
        }

        public float AD
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_AD];
            }
        }

        public float BonusAD
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_BONUS_AD];
            }
        }

        public float TotalAD
        {
            get
            {
                // Sums base and bonus, for example 60 base plus 25 bonus gives 85.
                return (float)Stats[StatKey.CHAMPION_AD] + (float)Stats[StatKey.CHAMPION_BONUS_AD];
            }
        }

        public float Armor
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_ARMOR];
            }
        }

        public float MRes
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_MRES];
            }
        }

        public float ArPen
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_ARPEN_BASE];
            }
        }

        public float ArPenPercent
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_ARPEN_PERCENT];
            }
        }

        public float MPen
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_MPEN_BASE];
            }
        }

        public float MPenPercent
        {
            get
            {
                return (float)Stats[StatKey.CHAMPION_MPEN_PERCENT];
            }
        }

        public float AttackSpeed
        {
            get
            {
                // The stat holds a multiplier of the champion's base speed, for example 1.2 ×
                // 0.625 = 0.75.
                return (float)Stats[StatKey.CHAMPION_AS_MULT] * Definition.BaseAttackSpeed;
            }
        }

        /// <summary>
        /// -1 marks "not yet computed", because zero is a valid kill count.
        /// </summary>
        private int _kills = -1;
        public int Kills {
            get
            {
                if (_kills < 0)
                    _kills = Game.MessageDump.OfType<BasicKillMessage>().Where(msg => msg.Killer == ID && msg.Timestamp < Timestamp).Select(msg => 1).Count();

                return _kills;
            }
        }

        private int _deaths = -1;
        public int Deaths
        {
            get
            {
                if (_deaths < 0)
                    _deaths = Game.MessageDump.OfType<BasicKillMessage>().Where(msg => msg.Killed == ID && msg.Timestamp < Timestamp).Select(msg => 1).Count();

                return _deaths;
            }
        }

        private int _assists = -1;
        public int Assists
        {
            get
            {
                // Assists come from AssistNotifyMessage, which is a separate message type from the
                // BasicKillMessage used for kills and deaths.
                if (_assists < 0)
                    _assists = Game.MessageDump.OfType<AssistNotifyMessage>().Where(msg => msg.Assister == ID && msg.Timestamp < Timestamp).Select(msg => 1).Count();

                return _assists;
            }
        }

        public int MinionKills { get; protected set; }
        public int MonsterKills { get; protected set; }
        public int TurretKills { get; protected set; }

        public float Timestamp { get; protected set; }
        public UInt32 ID { get; protected set; }
        public GameData Game { get; set; }

        /// <summary>
        /// The default cutoff of 100000f includes every message stamped earlier than that.
        /// </summary>
        public PlayerInfo(UInt32 id, GameData game) : this(id, game, 100000f) { }
        public PlayerInfo(UInt32 id, GameData game, float timestamp)
        {
            Timestamp = timestamp;
            Game = game;
            ID = id;
            _summSpells = null;
            _stats = null;

            Name = game.NameTable[id];
            // The name-table entry is expected to be "champion/summoner"; index 0 is the champion
            // name and index 1 is the summoner name.
            string[] nameParts = Name.Split('/');
            string champname = nameParts[0];
            string summname = nameParts[1];

            // Every spawn message is checked, so if several match the summoner name, the last one
            // sets Slot and TeamSlot; with no match both stay 0.
            foreach (ChampionSpawnMessage spawn in game.MessageDump.OfType<ChampionSpawnMessage>())
            {
                if (spawn.SummonerName == summname)
                {
                    Slot = spawn.Slot;
                    TeamSlot = spawn.TeamSlot;
                }
            }

            // As with spawns, the last matching name message supplies AccountID.
            foreach (SummonerNameMessage namemsg in game.MessageDump.OfType<SummonerNameMessage>())
            {
                if (namemsg.SummonerName == summname)
                {
                    AccountID = namemsg.AccountID;
                }
            }

            MinionKills = 0;
            MonsterKills = 0;
            TurretKills = 0;

            // Matches on champion name; Definition is null when no definition has that name.
            Definition = game.ChampionDefs.Where(champdef => champdef.Value.Name == champname).Select(champdef => champdef.Value).FirstOrDefault();

            Inventory = new List<InventorySlot>();
            // Always creates exactly six slots, numbered 0 to 5, each replayed from the dump by
            // InventorySlot up to the same cutoff.
            for (int i = 0; i < 6; i++)
            {
                Inventory.Add(new InventorySlot(id, i, game, timestamp));
            }

            var kills = game.MessageDump.OfType<NonChampionDeathMessage>().Where(msg => msg.Killer == id && msg.Timestamp < timestamp);
            foreach (NonChampionDeathMessage killmsg in kills)
            {
                // Each kill is classified by the first spawn message for the killed entity; a kill
                // with no spawn message, or with another spawn type, adds to none of the three
                // counters.
                SpawnMessage spawnmsg = game.MessageDump.OfType<SpawnMessage>().Where(msg => msg.SpawnedEntityID == killmsg.Killed && msg.Timestamp < timestamp).FirstOrDefault();
                if (spawnmsg is MonsterSpawnMessage)
                {
                    this.MonsterKills++;
                }
                else if (spawnmsg is MinionSpawnMessage)
                {
                    this.MinionKills++;
                }
                else if (spawnmsg is TurretSpawnMessage)
                {
                    this.TurretKills++;
                }
            }
        }
    }
}
