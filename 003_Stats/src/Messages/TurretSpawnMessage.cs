/*
 * Decodes a turret spawn payload into the turret ID from bytes 0 to 3, a name read from byte 5 and
 * the bytes that follow the name.
 */
using System.Collections.Generic;
using System.Text;
using Stats.Decoding;

namespace Stats.Messages
{
    public class TurretSpawnMessage : SpawnMessage
    {
        public uint TurretID { get; protected set; }

        public string Name { get; protected set; }

        public byte[] GarbageData { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                return new List<uint>() { TurretID };
            }
        }

        ///<summary>The ID of the Spawned entity</summary>
        public override uint SpawnedEntityID
        {
            get { return TurretID; }
        }

        public TurretSpawnMessage(float ts, uint activeEntID, byte[] data)
            : base(ts, activeEntID)
        {

            ByteData = data;

            Name = data.GetString(5);

            TurretID = data.GetUInt32(0);

            // The slice starts one byte past the end of the name, so a 10-character name starts it
            // at byte 16, and it runs to the end of the payload.
            GarbageData = data.GetSlice(6 + Name.Length, data.Length);

        }
    }
}
