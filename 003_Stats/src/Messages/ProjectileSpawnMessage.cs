/*
 * Decodes a projectile spawn payload at fixed offsets, with one variable-length run in the middle.
 * Named values go to properties, unnamed ones go to Parts in read order, and positions go to
 * Coordinates. The offsets of every field after the run depend on how many 0x11-byte sets it
 * holds.
 */
using System;
using System.Collections.Generic;

using Stats.Decoding;

namespace Stats.Messages
{
    public class ProjectileSpawnMessage : SpawnMessage
    {
        private List<Coordinate> _coordinates;
        private List<UnkSet> _sets;
        private List<Object> _parts;

        public List<Coordinate> Coordinates { get { return _coordinates; } }
        public Single F1 { get; protected set; }
        public List<UnkSet> Sets { get { return _sets; } }
        public List<Object> Parts { get { return _parts; } }
        public UInt32 FirerID { get; protected set; }
        public override UInt32 SpawnedEntityID
        {
            get { return ActiveEntityID; }
        }

        public ProjectileSpawnMessage(float ts, UInt32 activeEntID, byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            _sets = new List<UnkSet>();
            _coordinates = new List<Coordinate>();
            _parts = new List<Object>();

            // Seven 12-byte coordinates fill offsets 0 to 0x53, which is why the fixed fields
            // start at 0x54; each one is stored with X first, then Z, then Y.
            for (int i = 0; i < 0x07; i++)
            {
                Coordinates.Add(new Coordinate
                {
                    X = data.GetFloat(i * 0x0C),
                    Y = data.GetFloat(i * 0x0C + 0x08),
                    Z = data.GetFloat(i * 0x0C + 0x04)
                });
            }

            F1 = data.GetFloat(0x54);
            // This slice covers the same four bytes that F1 reads as a float, followed by four
            // more.
            Parts.Add(data.GetSlice(0x54, 0x5c));
            Parts.Add(data[0x5c]);
            UInt16 remainingLength = data.GetUInt16(0x5d);
            // The set count is derived from the 16-bit field; for example a value of 0x78 (120)
            // gives (120 − 86) / 17 = 2 sets. Integer division drops any remainder.
            int setCount = (remainingLength - 0x56) / 0x11;
            Parts.Add(data.GetInt32(0x5f));
            Parts.Add(data.GetUInt32(0x63));
            Parts.Add(data[0x67]);
            Parts.Add(data.GetFloat(0x68));
            FirerID = data.GetUInt32(0x6c);
            Parts.Add(data.GetUInt32(0x70));
            Coordinates.Add(data.GetCoordinate(0x74));
            Coordinates.Add(data.GetCoordinate(0x80));
            int offset = 0x8c;
            // Each set uses 17 bytes: a count byte, a 4-byte entity ID and a 12-byte coordinate;
            // offset ends just past the last set.
            for (int i = 0; i < setCount; i++)
            {
                Sets.Add(new UnkSet
                {
                    CountByte = data[offset],
                    EntityID = data.GetUInt32(offset + 0x01),
                    Coord = data.GetCoordinate(offset + 0x05)
                });
                offset += 0x11;
            }

            // The trailing fields are read relative to offset, so they shift by 0x11 bytes for each
            // set.
            Parts.Add(data[offset]);
            Parts.Add(data.GetFloat(offset + 0x01));
            Parts.Add(data.GetFloat(offset + 0x05));
            Parts.Add(data.GetFloat(offset + 0x09));
            Parts.Add(data.GetInt32(offset + 0x0d));
            Parts.Add(data.GetFloat(offset + 0x11));
            Parts.Add(data.GetUInt16(offset + 0x15));
            Parts.Add(data.GetFloat(offset + 0x17));
            Coordinates.Add(data.GetCoordinate(offset + 0x1b));
        }

        public class UnkSet
        {
            public int CountByte { get; set; }
            public UInt32 EntityID { get; set; }
            public Coordinate Coord { get; set; }
        }
    }
}
