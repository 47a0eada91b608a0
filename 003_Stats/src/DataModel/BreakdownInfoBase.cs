/*
 * Computes per-team match statistics from one GameData: kill and minion totals summed from the
 * team's player records, turret and building counts filtered from the message log, multi-kill
 * streaks, and aces (spans when every enemy player is dead at once). Each statistic is computed on
 * first read and cached in a private field, with -1 or null meaning not yet computed, so later
 * reads return the stored value even if the underlying GameData changes. Blue and purple members
 * mirror each other with the team roles swapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats;
using Stats.Messages;

namespace Stats.DataModel
{
    public class BreakdownInfoBase
    {
        /// <summary>
        /// Set once by the constructor and read by every getter; all results are derived from its
        /// BlueTeam, PurpleTeam, MessageDump and NameTable.
        /// </summary>
        protected GameData myData { get; set; }

        public BreakdownInfoBase(GameData data)
        {
            myData = data;
        }

        /// <summary>
        /// -1 marks the value as not yet computed; a real sum of non-negative kill counts can never
        /// equal it.
        /// </summary>
        private int _blueKills = -1;
        public int BlueKills
        {
            get
            {
                if (_blueKills == -1)
                {
                    _blueKills = myData.BlueTeam.Select(player => player.Kills).Sum();
                }
                return _blueKills;
            }
        }


        private int _blueTurretKills = -1;
        public int BlueTurretKills
        {
            get
            {
                if (_blueTurretKills == -1)
                {
                    // Counts deaths of entities whose NameTable name contains both "Purple" and "
                    // Turret", i.e. enemy turrets; the killer is not checked, and entities missing
                    // from NameTable are skipped instead of throwing.
                    _blueTurretKills = myData.MessageDump
                        .OfType<NonChampionDeathMessage>()
                        .Where(msg => myData.NameTable.ContainsKey(msg.Killed) && myData.NameTable[msg.Killed].Contains("Purple") && myData.NameTable[msg.Killed].Contains(" Turret"))
                        .Count();
                }
                return _blueTurretKills;
            }
        }


        private int _blueInhibitorKills = -1;
        public int BlueInhibitorKills
        {
            get
            {
                if (_blueInhibitorKills == -1)
                {
                    var buildingKillMessages = myData.MessageDump.OfType<BuildingDestroyedMessage>();
                    // A deferred query, so the team list is re-enumerated for each message tested
                    // below.
                    var blueIDs = myData.BlueTeam.Select(player => player.ID);

                    // Credits only building kills whose KillerID is a blue player; buildings
                    // destroyed by any other killer count for neither team.
                    _blueInhibitorKills = buildingKillMessages.Where(msg => blueIDs.Contains(msg.KillerID)).Count();
                }
                return _blueInhibitorKills;
            }
        }


        private int _blueMinionKills = -1;
        public int BlueMinionKills
        {
            get
            {
                if (_blueMinionKills == -1)
                {
                    _blueMinionKills = myData.BlueTeam.Select(player => player.MinionKills).Sum();
                }
                return _blueMinionKills;
            }
        }


        private List<int> _blueMultiKills = null;
        public List<int> BlueMultiKills          //returns a list of 4 ints, number of multikills from double to penta
        {
            get
            {
                if (_blueMultiKills == null)
                {
                    // Index 0 counts doubles and index 3 pentas; a streak of n kills lands at
                    // index n - 2.
                    _blueMultiKills = new List<int>() { 0, 0, 0, 0 };
                    var killMessages = myData.MessageDump.OfType<BasicKillMessage>();
                    

                    foreach (PlayerInfo player in myData.BlueTeam)
                    {
                        // Kills are taken in MessageDump order, so the gap logic assumes the log
                        // is already in time order.
                        var playerKillMessages = killMessages.Where(kill => kill.Killer == player.ID);
                        // Starting at 0 makes the first kill's gap equal its own timestamp; with
                        // the counter at 0 either branch leaves it at 1.
                        float lastTimestamp = 0;
                        int candidateCounter = 0;

                        foreach (BasicKillMessage kill in playerKillMessages)
                        {
                            float timeBetweenKills = kill.Timestamp - lastTimestamp;
                            lastTimestamp = kill.Timestamp;

                            // Each gap is measured from the previous kill, not from the streak's
                            // first kill, so a chain grows as long as every consecutive gap stays
                            // under 8.2. Example: kills at 100, 105, 112, 130 give gaps 100, 5, 7,
                            // 18; the counter goes 1, 2, 3, then the 18 gap records a triple at
                            // index 1 and resets to 1.
                            if (timeBetweenKills < 8.2f)
                            {
                                // A streak longer than five stays a penta.
                                candidateCounter = Math.Min(candidateCounter + 1, 5);
                            }
                            else
                            {
                                // A lone kill (counter 1) is not recorded; only completed streaks
                                // of two or more are.
                                if (candidateCounter >= 2)
                                {
                                    _blueMultiKills[candidateCounter - 2] += 1;
                                }
                                // The kill that broke the streak becomes the first kill of a new
                                // potential streak.
                                candidateCounter = 1;
                            }
                        }

                        // Flushes a streak still open after the player's last kill, which no later
                        // gap would otherwise close.
                        if (candidateCounter >= 2)
                        {
                            _blueMultiKills[candidateCounter - 2] += 1;
                        }
                    }
                }
                return _blueMultiKills;
            }
        }



        private List<AceRecord> _blueAces = null;
        public List<AceRecord> BlueAces               //Returns a list of AceRecords, each containing a start and end time
        {
            get
            {
                if (_blueAces == null)
                {
                    _blueAces = new List<AceRecord>();
                    // Maps each purple player ID to alive (true) or dead (false); all start alive.
                    var alive = new Dictionary<uint, bool>();
                    var purpleIDs = myData.PurpleTeam.Select(player => player.ID);
                    foreach (uint id in purpleIDs)
                    {
                        alive[id] = true;
                    }

                    // Only deaths and respawns of purple players matter, since an ace for blue
                    // means the whole purple team is dead.
                    var kills = myData.MessageDump
                        .OfType<BasicKillMessage>().Where(msg => purpleIDs.Contains(msg.Killed))
                        .Select<BasicKillMessage, ActionMessage>(msg => msg);
                    var respawns = myData.MessageDump
                        .OfType<ChampionRespawnMessage>().Where(msg => purpleIDs.Contains(msg.ActiveEntityID))
                        .Select<ChampionRespawnMessage, ActionMessage>(msg => msg);


                    AceRecord currentAce = null;
                    // Kills and respawns are merged into one timeline sorted by timestamp; OrderBy
                    // is stable, so equal timestamps keep the union's order, with kills ahead of
                    // respawns.
                    foreach (ActionMessage action in kills.Union(respawns).OrderBy(x => x.Timestamp))
                    {
                        if (action is BasicKillMessage)
                        {
                            var kill = action as BasicKillMessage;
                            alive[kill.Killed] = false;
                            // An ace starts at the kill that leaves no purple player marked alive.
                            if (alive.Where(pair => pair.Value).Count() == 0)
                            {
                                // The kill's timestamp becomes the ace's start time; the end time
                                // is filled in at the next respawn.
                                currentAce = new AceRecord(0, kill.Timestamp, 0f);
                            }
                        }
                        else
                        {
                            var respawn = action as ChampionRespawnMessage;
                            alive[respawn.ActiveEntityID] = true;
                            // The first respawn after an ace closes it; an ace still open when the
                            // timeline ends is never added to the list.
                            if (currentAce != null)
                            {
                                currentAce.EndTime = action.Timestamp;
                                _blueAces.Add(currentAce);
                                currentAce = null;
                            }
                        }
                    }
                }
                return _blueAces;
            }
        }


        public int BlueAceCount
        {
            get
            {
                // Reading the count forces the lazy ace computation if it has not run yet.
                return BlueAces.Count;
            }
        }


        public float BlueAceTime
        {
            get
            {
                // Sums the durations of all recorded aces and rounds to one decimal using
                // Math.Round's default to-even mode; e.g. 12.34 + 5.0 = 17.34 gives 17.3.
                return (float)Math.Round(BlueAces.Sum(x => x.TotalTime), 1);
            }
        }


        private int _purpleKills = -1;
        public int PurpleKills
        {
            get
            {
                if (_purpleKills == -1)
                {
                    // Mirrors BlueKills for the purple roster, with the same -1 sentinel.
                    _purpleKills = myData.PurpleTeam.Select(player => player.Kills).Sum();
                }
                return _purpleKills;
            }
        }


        private int _purpleTurretKills = -1;
        public int PurpleTurretKills
        {
            get
            {
                if (_purpleTurretKills == -1)
                {
                    // Mirrors BlueTurretKills: counts deaths of entities named with "Blue" and "
                    // Turret", the turrets purple destroys.
                    _purpleTurretKills = myData.MessageDump
                        .OfType<NonChampionDeathMessage>()
                        .Where(msg => myData.NameTable.ContainsKey(msg.Killed) && myData.NameTable[msg.Killed].Contains("Blue") && myData.NameTable[msg.Killed].Contains(" Turret"))
                        .Count();
                }
                return _purpleTurretKills;
            }
        }


        private int _purpleInhibitorKills = -1;
        public int PurpleInhibitorKills
        {
            get
            {
                if (_purpleInhibitorKills == -1)
                {
                    var buildingKillMessages = myData.MessageDump.OfType<BuildingDestroyedMessage>();
                    var purpleIDs = myData.PurpleTeam.Select(player => player.ID);

                    // Only building kills whose KillerID is a purple player are counted.
                    _purpleInhibitorKills = buildingKillMessages.Where(msg => purpleIDs.Contains(msg.KillerID)).Count();
                }
                return _purpleInhibitorKills;
            }
        }


        private int _purpleMinionKills = -1;
        public int PurpleMinionKills
        {
            get
            {
                if (_purpleMinionKills == -1)
                {
                    // Mirrors BlueMinionKills, summing the purple roster's per-player minion
                    // counts.
                    _purpleMinionKills = myData.PurpleTeam.Select(player => player.MinionKills).Sum();
                }
                return _purpleMinionKills;
            }
        }


        private List<int> _purpleMultiKills = null;
        public List<int> PurpleMultiKills          //returns a list of 4 ints, number of multikills from double to penta
        {
            get
            {
                if (_purpleMultiKills == null)
                {
                    // Same streak counting as BlueMultiKills: consecutive kills by one purple
                    // player less than 8.2 apart form a streak, stored at index streak length
                    // minus 2.
                    _purpleMultiKills = new List<int>() { 0, 0, 0, 0 };
                    var killMessages = myData.MessageDump.OfType<BasicKillMessage>();


                    foreach (PlayerInfo player in myData.PurpleTeam)
                    {
                        var playerKillMessages = killMessages.Where(kill => kill.Killer == player.ID);
                        float lastTimestamp = 0;
                        int candidateCounter = 0;

                        foreach (BasicKillMessage kill in playerKillMessages)
                        {
                            float timeBetweenKills = kill.Timestamp - lastTimestamp;
                            lastTimestamp = kill.Timestamp;

                            if (timeBetweenKills < 8.2f)
                            {
                                candidateCounter = Math.Min(candidateCounter + 1, 5);
                            }
                            else
                            {
                                if (candidateCounter >= 2)
                                {
                                    _purpleMultiKills[candidateCounter - 2] += 1;
                                }
                                candidateCounter = 1;
                            }
                        }

                        // Flushes a streak still open after the player's last kill.
                        if (candidateCounter >= 2)
                        {
                            _purpleMultiKills[candidateCounter - 2] += 1;
                        }
                    }
                }
                return _purpleMultiKills;
            }
        }


        private List<AceRecord> _purpleAces = null;
        public List<AceRecord> PurpleAces                //Returns a list of AceRecords, each containing a start and end time
        {
            get
            {
                if (_purpleAces == null)
                {
                    _purpleAces = new List<AceRecord>();
                    // Tracks which blue players are alive; every blue ID starts as true.
                    var alive = new Dictionary<uint, bool>();
                    var blueIDs = myData.BlueTeam.Select(player => player.ID);
                    foreach (uint id in blueIDs)
                    {
                        alive[id] = true;
                    }

                    var kills = myData.MessageDump
                        .OfType<BasicKillMessage>().Where(msg => blueIDs.Contains(msg.Killed))
                        .Select<BasicKillMessage, ActionMessage>(msg => msg);
                    var respawns = myData.MessageDump
                        .OfType<ChampionRespawnMessage>().Where(msg => blueIDs.Contains(msg.ActiveEntityID))
                        .Select<ChampionRespawnMessage, ActionMessage>(msg => msg);


                    AceRecord currentAce = null;
                    // Blue deaths and respawns are merged and ordered by timestamp, as in
                    // BlueAces.
                    foreach (ActionMessage action in kills.Union(respawns).OrderBy(x => x.Timestamp))
                    {
                        if (action is BasicKillMessage)
                        {
                            var kill = action as BasicKillMessage;
                            alive[kill.Killed] = false;
                            // An ace for purple opens when no blue player remains marked alive.
                            if (alive.Where(pair => pair.Value).Count() == 0)
                            {                             
                                currentAce = new AceRecord(0, kill.Timestamp, 0f);
                            }
                        }
                        else
                        {
                            var respawn = action as ChampionRespawnMessage;
                            alive[respawn.ActiveEntityID] = true;
                            // Any blue respawn ends the open ace at its timestamp and stores it.
                            if (currentAce != null)
                            {
                                currentAce.EndTime = action.Timestamp;
                                _purpleAces.Add(currentAce);
                                currentAce = null;
                            }
                        }
                    }
                }
                return _purpleAces;
            }
        }


        public int PurpleAceCount
        {
            get
            {
                // Forces the lazy PurpleAces computation on first use.
                return PurpleAces.Count;
            }
        }


        public float PurpleAceTime
        {
            get
            {
                // Total purple ace duration, rounded to one decimal like BlueAceTime.
                return (float)Math.Round(PurpleAces.Sum(x => x.TotalTime), 1);
            }
        }
    }
}
