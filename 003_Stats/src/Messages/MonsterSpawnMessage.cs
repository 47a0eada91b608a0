/*
 * Decodes a monster spawn payload at fixed offsets into the monster ID, three coordinates, three
 * names and a camp number, which GameData uses to pick a side label. The camp is read from byte
 * 313, so the payload must hold at least 314 bytes.
 */
using System.Collections.Generic;
using System.Text;
using Stats.Messages;
using Stats.Decoding;

namespace Stats.Messages
{
    public class MonsterSpawnMessage : SpawnMessage
    {
        public uint MonsterID { get; protected set; }

        public List<Coordinate> Coordinates { get; protected set; }

        public string Name1 { get; protected set; }
        public string Name2 { get; protected set; }
        public string Name3 { get; protected set; }

        public int Camp { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                return new List<uint> { MonsterID };
            }
        }

        ///<summary>The ID of the Spawned entity</summary>
        public override uint SpawnedEntityID
        {
            get { return MonsterID; }
        }

        internal MonsterSpawnMessage(float ts, uint activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;


            //[313     ] - Holds monster camp id
            Camp = data[313];

            Coordinates = new List<Coordinate>();
            // Each coordinate takes 12 bytes from byte 5, stored as X, Z, Y. For i = 2 that puts X
            // at 29, Z at 33 and Y at 37, ending where Name1 begins at 41.
            for (int i = 0; i < 3; i++)
            {
                Coordinates.Add(new Coordinate()
                {
                    X = data.GetFloat(5 + 12 * i),
                    Y = data.GetFloat(13 + 12 * i),
                    Z = data.GetFloat(9 + 12 * i)
                });
            }

            // The three names start 64 bytes apart.
            Name1 = data.GetString(41);

            Name2 = data.GetString(105);

            Name3 = data.GetString(169);


            MonsterID = data.GetUInt32(0);


        }


    }
}
