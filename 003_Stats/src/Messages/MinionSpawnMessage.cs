/*
 * Decodes an 11-byte minion spawn payload. The spawner comes from the message's active entity; the
 * minion, wave, type and two 16-bit values come from the bytes. Both the spawner and the minion
 * are reported as referenced entities.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;

namespace Stats.Messages
{
    public class MinionSpawnMessage : SpawnMessage
    {

        /// <summary>
        /// ID of the building lane spawner that spawned the minion
        /// </summary>
        public uint SpawnerID { get; protected set; }

        /// <summary>
        /// ID of the minion that is the spawned entity.
        /// </summary>
        public uint MinionID { get; protected set; }

        /// <summary>
        /// The wave of the lane spawner that spawned the minion
        /// </summary>
        public int Wave { get; protected set; }

        public int MinionTypeID { get; protected set; }

        /// <summary>
        /// Amount of health that has been added onto a minion due to timer
        /// </summary>
        public int BonusHealth { get; protected set; }

        public int BonusUnknown { get; protected set; }

        /// <summary>
        /// A collection of entities referenced in this message
        /// </summary>
        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                return new List<uint> { SpawnerID, MinionID };
            }
        }

        ///<summary>The ID of the Spawned entity</summary>
        public override uint SpawnedEntityID
        {
            get { return MinionID; }
        }

        public MinionSpawnMessage(float ts, uint activeEntID /* Spawner ID */, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;

            // Any other length throws FormatException, which keeps every fixed offset below inside
            // the array.
            if (data.Length != 11)
                throw new FormatException("Incorrect length for a MinionSpawnMessage");

            SpawnerID = activeEntID;

            //Byte [0-4] ID of the SPAWNED MINION
            MinionID = data.GetUInt32(0);

            // Byte 4 is skipped. The wave is byte 5 and the type is byte 6, which GameData casts
            // to MinionType.
            Wave = data[5];

            MinionTypeID = data[6];

            // The two 16-bit fields are read out of order: bytes 9 and 10 feed BonusHealth, and
            // bytes 7 and 8 feed BonusUnknown.
            BonusHealth = data.GetInt16(9);

            BonusUnknown = data.GetInt16(7);
                
        }

    }
}
