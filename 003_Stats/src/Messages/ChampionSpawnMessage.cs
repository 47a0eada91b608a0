/*
 * Decodes a champion spawn payload at fixed byte offsets into the entity ID, slot, team, skin,
 * summoner name and champion name. The spawned entity is the only entity it reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Stats.Decoding;

namespace Stats.Messages
{
	public class ChampionSpawnMessage : SpawnMessage
	{
		public uint EntityID { get; protected set; }

        public int Slot { get; protected set; }

        public int Team { get; protected set; }

        public int TeamSlot { get; protected set; }

        public int SkinNumber { get; protected set; }

        public string SummonerName { get; protected set; }

        public string ChampionName { get; protected set; }

        ///<summary>The ID of the Spawned entity</summary>
        public override uint SpawnedEntityID
        {
            get { return EntityID; }
        }

        ///<summary>A collection of entities referenced in this message</summary>
        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                return new List<uint>() { EntityID };
            }
        }

        public ChampionSpawnMessage(float ts, uint activeEntID, byte[] data)
            : base(ts, activeEntID)
        {

            ByteData = data;

            // The entity ID is in bytes 0 to 3, the slot in 4 to 7, the team at byte 10, the team
            // slot at 13, the skin at 14 and the summoner name from 18. Bytes 8, 9, 11, 12 and 15
            // to 17 are not read.
            EntityID = data.GetUInt32(0);

            Slot = data.GetInt32(4);

            Team = data[10];

            TeamSlot = data[13];

            SkinNumber = data[14];

            SummonerName = data.GetString(18);

            // A payload shorter than 146 bytes leaves ChampionName null.
            if (data.Length >= 146)
            {
                ChampionName = data.GetString(146);
            }

        }


        public override string DebugString()
        {
            return String.Format("({0}) Champion spawn - {1}/{2}/{3} {4}/{5}/{6}/{7}",
                Timestamp, SummonerName, ChampionName, EntityID.ToString("x8"), Team, TeamSlot, Slot, SkinNumber);
        }
    }
}
