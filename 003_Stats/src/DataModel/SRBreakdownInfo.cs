/*
 * Derives Summoner's Rift team statistics from the game's message dump. Dragon kills come from
 * effect-end messages paired with gold awards, baron kills from effect starts grouped in a 10-unit
 * time window, and buff counts from effect starts whose target is on the team. Every getter
 * rescans the whole dump on each access and caches nothing, and the blue and purple getters run
 * the same logic against different rosters. The monster camp counts are plain settable values.
 */
using System.Linq;
using Stats.Messages;

namespace Stats.DataModel
{
    public class SRBreakdownInfo : BreakdownInfoBase
    {
        public int BlueDragonKills
        {
            get
            {
                // PurpleDragonKills uses this same effect ID, so both getters examine the same end
                // messages.
                var deathMsgs = myData.MessageDump.OfType<EffectEndMessage>().Where(msg => msg.EffectID == 0x0429D77E);
                // First throws InvalidOperationException when the dump has no GoldAwardMessage.
                // Only the earliest gold award in the whole dump decides blueKilled.
                GoldAwardMessage goldMsg = myData.MessageDump.OfType<GoldAwardMessage>().First();
                var blueTeamIDs = myData.BlueTeam.Select(player => player.ID);

                bool blueKilled = false;
                if (blueTeamIDs.Contains(goldMsg.EarnerID))
                    blueKilled = true;

                int dragonKills = 0;
                foreach (var dragDeathMsg in deathMsgs)
                {
                    // Looks for any gold award whose source is the ended effect's target. Example:
                    // with three matching end messages, two of them having a gold award, this
                    // returns 2 if the first gold award went to blue and 1 otherwise.
                    var goldMsgForDrag = myData.MessageDump.OfType<GoldAwardMessage>().Where(msg => msg.SourceID == dragDeathMsg.TargetID).FirstOrDefault();
                    if (!blueKilled && goldMsgForDrag == null)
                        dragonKills++;
                    if (blueKilled && goldMsgForDrag != null)
                        dragonKills++;

                }
                return dragonKills;
            }


        }
        public int BlueBaronKills
        {

            get
            {
                var effects = myData.MessageDump.OfType<EffectStartMessage>().Where(effmsg => effmsg.EffectID == 0x0E0D6482);
                float prevTS = 0.000f;
                var blueTeamIDs = myData.BlueTeam.Select(player => player.ID);
                int BaronKills = 0;

                foreach (var effMsg in effects)
                {
                    // A start within 10 of the last counted one is treated as the same event and
                    // skipped, whichever team it targets. Because prevTS begins at 0, a start at
                    // or before 10 is never counted. Example: starts at 1200.0, 1200.3, 1205 and
                    // 1600 count only at 1200.0 and 1600.
                    if (effMsg.Timestamp > prevTS + 10)
                    {
                        prevTS = effMsg.Timestamp;
                        uint killerID = effMsg.TargetID;
                        if (blueTeamIDs.Contains(killerID))
                            BaronKills++;
                    }
                }
                return BaronKills;
            }
        }
        public int BlueRedBuffs
        {

            get
            {
                // Every start with this effect ID that targets a blue player counts, with no time
                // grouping, so repeated starts count separately.
                var effects = myData.MessageDump.OfType<EffectStartMessage>().Where(effmsg => effmsg.EffectID == 0x0CC98D72);
                var blueTeamIDs = myData.BlueTeam.Select(player => player.ID);
                int redBuffCount = 0;

                foreach (EffectStartMessage effMsg in effects)
                {
                    if (blueTeamIDs.Contains(effMsg.TargetID))
                        redBuffCount++;
                }

                return redBuffCount;
            }
        }
        public int BlueBlueBuffs
        {
            get
            {

                // Counts the same way as BlueRedBuffs, with a different effect ID.
                var effects = myData.MessageDump.OfType<EffectStartMessage>().Where(effmsg => effmsg.EffectID == 0x047BCF1D);
                var blueTeamIDs = myData.BlueTeam.Select(player => player.ID);
                int blueBuffCount = 0;

                foreach (EffectStartMessage effMsg in effects)
                {
                    if (blueTeamIDs.Contains(effMsg.TargetID))
                        blueBuffCount++;

                }

                return blueBuffCount;

            }
        }
        /// <summary>
        /// Not computed here; it stays 0 unless a caller sets it.
        /// </summary>
        public int BlueMonsterCamps
        {
            get;
            set;
        }
        public int PurpleDragonKills
        {
            get
            {
                var deathMsgs = myData.MessageDump.OfType<EffectEndMessage>().Where(msg => msg.EffectID == 0x0429D77E);
                // If the first gold award's earner is on purple, dragon ends with a matching gold
                // award count; otherwise the ends without one count. When that earner is on
                // neither roster, both getters count the unmatched ends.
                GoldAwardMessage goldMsg = myData.MessageDump.OfType<GoldAwardMessage>().First();
                var purpleTeamIDs = myData.PurpleTeam.Select(player => player.ID);

                bool purpleKilled = false;
                if (purpleTeamIDs.Contains(goldMsg.EarnerID))
                    purpleKilled = true;

                int dragonKills = 0;
                foreach (var dragDeathMsg in deathMsgs)
                {
                    var goldMsgForDrag = myData.MessageDump.OfType<GoldAwardMessage>().Where(msg => msg.SourceID == dragDeathMsg.TargetID).FirstOrDefault();
                    if (!purpleKilled && goldMsgForDrag == null)
                        dragonKills++;
                    if (purpleKilled && goldMsgForDrag != null)
                        dragonKills++;
                }

                return dragonKills;
            }
        }
        public int PurpleBaronKills
        {
            get
            {
                // Uses the same window as BlueBaronKills, so each grouped start targeting either
                // team is counted by exactly one of the two getters.
                var effects = myData.MessageDump.OfType<EffectStartMessage>().Where(effmsg => effmsg.EffectID == 0x0E0D6482);
                float prevTS = 0.0000f;
                var purpleTeamIDs = myData.PurpleTeam.Select(player => player.ID);
                int BaronKills = 0;

                foreach (var effMsg in effects)
                {
                    if (effMsg.Timestamp > prevTS + 10)
                    {
                        prevTS = effMsg.Timestamp;
                        uint killerID = effMsg.TargetID;
                        if (purpleTeamIDs.Contains(killerID))
                            BaronKills++;
                    }
                }
                return BaronKills;
            }
        }
        public int PurpleRedBuffs
        {

            get
            {
                // Counts starts of this effect ID targeting purple players, with no time grouping.
                var effects = myData.MessageDump.OfType<EffectStartMessage>().Where(effmsg => effmsg.EffectID == 0x0CC98D72);
                var purpleTeamIDs = myData.PurpleTeam.Select(player => player.ID);
                int redBuffCount = 0;

                foreach (EffectStartMessage effMsg in effects)
                {
                    if (purpleTeamIDs.Contains(effMsg.TargetID))
                        redBuffCount++;
                }

                return redBuffCount;
            }
        }
        public int PurpleBlueBuffs
        {
            get
            {

                var effects = myData.MessageDump.OfType<EffectStartMessage>().Where(effmsg => effmsg.EffectID == 0x047BCF1D);
                var purpleTeamIDs = myData.PurpleTeam.Select(player => player.ID);
                int blueBuffCount = 0;

                foreach (EffectStartMessage effMsg in effects)
                {
                    if (purpleTeamIDs.Contains(effMsg.TargetID))
                        blueBuffCount++;

                }

                return blueBuffCount;
            }
        }
        /// <summary>
        /// Like BlueMonsterCamps, set from outside this class.
        /// </summary>
        public int PurpleMonsterCamps
        {
            get;
            set;
        }


        public SRBreakdownInfo(GameData data) : base(data)
        {
            // Every getter reads the game data through myData.
            myData = data;
        }

    }


}
