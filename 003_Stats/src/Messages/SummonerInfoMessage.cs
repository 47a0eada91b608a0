/*
 * Decodes a summoner setup payload at fixed offsets into rune counts, a count per mastery, two
 * summoner spells and the summoner level. The level comes from byte 528, so the payload must be at
 * least 529 bytes long.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;

namespace Stats.Messages
{
    public class SummonerInfoMessage : ActionMessage
    {

        public IDictionary<int, int> RuneCounts { get { return _runeCounts; } }

        public IDictionary<int, int> MasteryCount { get { return _masteryCounts; } }

        /// <summary>
        /// Returns a fresh copy of the two spell IDs on every read, whereas RuneCounts and
        /// MasteryCount hand out the live dictionaries.
        /// </summary>
        public IEnumerable<int> SummonerSpells { get { return new List<int>(_summSpells); } }

        public int SummonerLevel { get; protected set; }

        private Dictionary<int, int> _runeCounts;
        private Dictionary<int, int> _masteryCounts;
        private int[] _summSpells;



        public SummonerInfoMessage(float ts, uint activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;

            SummonerLevel = data[528];

            _runeCounts = new Dictionary<int, int>();
            _masteryCounts = new Dictionary<int, int>();
            _summSpells = new int[2];

            // The two spell IDs sit right after the 30 rune slots, at bytes 120 and 124.
            _summSpells[0] = data.GetInt32(120);
            _summSpells[1] = data.GetInt32(124);

            int runeID, masteryID, idx;
            byte masteryCount;

            //[0 - 120]
            /*-------------- Handling the rune information: 4 Bytes of ID per rune slot ----------- */
            for (idx = 0; idx < 120; idx += 4)
            {
                // There are 30 slots of 4 bytes, and a zero ID marks an empty slot. Repeated IDs
                // are counted, so an ID found in 9 slots gets a count of 9.
                runeID = data.GetInt32(idx);

                if (runeID == 0)
                {
                    continue;
                }
                else
                {
                    if (_runeCounts.ContainsKey(runeID))
                        _runeCounts[runeID] += 1;
                    else
                        _runeCounts[runeID] = 1;
                }
            }

            //[128 - 278]
            /*-------------- Handling the Mastery information ------------------------    
             * 4 Bytes of ID                                              | 1 Byte for Count            *
             *****************************************************************************/
            for (idx = 128; idx < 278; idx += 5)
            {
                // There are 30 records of 5 bytes from byte 128, each a 4-byte ID followed by a
                // count byte, so the last record spans bytes 273 to 277. If an ID repeats, its
                // last record's count wins.
                masteryCount = data[idx + 4];

                masteryID = data.GetInt32(idx);

                if (masteryID == 0)
                    continue;

                _masteryCounts[masteryID] = masteryCount;
                
            }
        }

        #region IDebugMessage Members

        public override string DebugString()
        {
            var final = String.Format("({0}) Summoner info - {1}({2}): {3}/{4}",
                Timestamp, ActiveEntityID.ToString("x8"), SummonerLevel, _summSpells[0].ToString("x8"), _summSpells[1].ToString("x8"));


            foreach (KeyValuePair<int, int> KP in _runeCounts)
            {
                final += String.Format("\n\t{0}:{1}", KP.Key.ToString("x8"), KP.Value);
            }

            foreach (KeyValuePair<int, int> KP in _masteryCounts)
            {
                final += String.Format("\n\t{0}:{1}", KP.Key.ToString("x8"), KP.Value);
            }

            return final;
        }

        #endregion
    }
}
