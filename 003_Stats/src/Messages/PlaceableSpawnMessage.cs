/*
 * Decodes a placeable spawn payload at fixed offsets into its ID, a spawn coordinate, two single
 * bytes, five ints and two names. The message's active entity is reported alongside the placeable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Stats.Decoding;

namespace Stats.Messages
{
    public class PlaceableSpawnMessage : SpawnMessage
    {
        private List<int> _unkInts;

        public uint PlaceableID { get; protected set; }

        public override uint SpawnedEntityID
        {
            get
            {
                return this.PlaceableID;
            }
        }

        public int UnknownByte1 { get; protected set; }

        public int UnknownByte2 { get; protected set; }

        /// <summary>
        /// The place on the Map that the placeable spawned at
        /// </summary>
        public Coordinate SpawnLocation { get; protected set; }

        /// <summary>
        /// Some ints we don't know about
        /// </summary>
        public List<int> UnknownInts { get { return _unkInts; } }

        /// <summary>
        /// Holds the name of the placeable. UNK
        /// </summary>
        public string Name1 { get; protected set; }

        /// <summary>
        /// Holds the name of the SUMMONER that created the Placeable.
        /// </summary>
        public string Name2 { get; protected set; }

        public override IEnumerable<uint> EntityIDs
        {
            get
            {
                // If the active entity and the placeable share an ID, Distinct drops the duplicate
                // and one entry is returned.
                return (new List<uint> { ActiveEntityID, PlaceableID }).Distinct();
            }
        }

        public PlaceableSpawnMessage(float ts, uint activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;


            //Parsing Structure from LOLNetViz

            PlaceableID = data.GetUInt32(0);

            //An unknown Byte
            UnknownByte1 = data[4];

            SpawnLocation = data.GetCoordinate(5);


            _unkInts = new List<int>();
            // The five ints are read at 17, 21, 25, 29 and 33, ending at byte 36, just before
            // UnknownByte2 at 37.
            for (int i = 0; i < 5; i++)
            {
                // The list is filled through the UnknownInts getter, which returns this same list.
                UnknownInts.Add(data.GetInt32(17 + i * 4));
            }


            UnknownByte2 = data[37];

            // Name1 and Name2 start 64 bytes apart.
            Name1 = data.GetString(38);

            Name2 = data.GetString(102);
            
        }
    }
}
