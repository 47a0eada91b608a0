/*
 * Reads a two-level nested list of entity groups with positions. A count byte at offset 0 gives
 * the number of outer sets. Each outer set is a 4-byte int, a header slice, a count byte at its
 * own offset 14, and that many inner sets of fixed 52-byte size. The constructor walks the buffer
 * with a running pointer, and each OuterSet's InnerSets count tells it how far to skip. Every
 * inner set holds three entity IDs, three coordinates and four floats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class UnknownEffectMessage_8c : ActionMessage
    {
        //0000FA00008C01FA001F9834B34A020000000000000000000000000000000000000000FF001C000000FA001F9834B34A000000000000000000000000000000000000000000FF005C000000FA001F9834B34A010000000000000000000000000000000000000000FF009C000000FA001F9834B34A040000000000000000000000000000000000000000FF010C000000FA001F9834B34A9DBB00000000000000000000000000000000000000FE014C000000FA001F9834B34A000000000000000000000000000000000000000000FF018C000000FA001F9834B34A030000000000000000000000000000000000000000FF01CC000000FA001F9834B34A050000000000000000000000000000000000000000FF030C000000FA001F9834B34A000000000000000000000000000000000000000000FF034C000000FA001F9834B34A010000000000000000000000000000000000000000FF038C000000FA001F9834B34A9DBB00000000000000000000000000000000000000FE000CF0A34412C344007CCC30C2000000000000407f020000000100000006000000020000000c0000000300000022000000000080bf280600000001000000000000003f0200000001000000060000000000000008000000090000000a000000260007000080bfa80ead450000a0c2000000000000c0bf01000000010000000700000000000000f84d47453b000000db0100000d00000026000984000080bfa80ead450000a0c2b3c60746000000000100000001000000
        #region Class Fields

        private List<OuterSet> _sets;
        public List<OuterSet> Sets { get { return _sets; } }

        #endregion

        public override IEnumerable<uint> EntityIDs
        {
            get 
            {
                List<uint> l = new List<uint>();

                // Collects the three IDs of every inner set across all outer sets, then removes
                // duplicates.
                foreach (var os in Sets)
                    foreach (var ins in os.InnerSets)
                        l.AddRange(ins.EntityIDs);

                return l.Distinct();
            }
        }

        public UnknownEffectMessage_8c(float ts, UInt32 activeEntID, Byte[] data)
            : base(ts, activeEntID)
        {
            ByteData = data;
            _sets = new List<OuterSet>();

            // Reading starts right after the outer count byte at offset 0.
            int pointer = 1;
            for (int i = 0; i < data[0]; i++)
            {
                Sets.Add(new OuterSet(pointer, data));
                // Skips the 15-byte outer header and its inner sets. Example: an outer set at 1
                // with 2 inner sets puts the next one at 1 + 15 + 104 = 120.
                pointer += 15 + 52 * Sets[i].InnerSets.Count;
            }
        }

        #region Utility Classes

        public class OuterSet
        {
            private List<InnerSet> _innerSets;
            public List<InnerSet> InnerSets { get { return _innerSets; } }

            public Int32 UnknownInt { get; protected set; }
            public Byte[] UnknownHeader { get; protected set; }

            public OuterSet(int pointer, Byte[] data)
            {
                _innerSets = new List<InnerSet>();
                UnknownInt = data.GetInt32(pointer);
                UnknownHeader = data.GetSlice(pointer + 4, pointer + 14);
                
                // Inner set i starts at pointer + 15 + 52 × i, right after the count byte.
                for (int i = 0; i < data[pointer + 14]; i++)
                {
                    _innerSets.Add(new InnerSet(pointer + 15 + 52 * i, data));
                }
            }
        }

        public class InnerSet
        {
            private List<UInt32> _entityIDs;
            public List<UInt32> EntityIDs { get { return _entityIDs; } }

            private List<float> _floats;
            public List<float> Floats { get { return _floats; } }

            private List<Coordinate> _coordinates;
            public List<Coordinate> Coordinates { get { return _coordinates; } }

            public InnerSet(int pointer, Byte[] data)
            {
                _entityIDs = new List<uint>()
                {
                    data.GetUInt32(pointer),
                    data.GetUInt32(pointer + 4),
                    data.GetUInt32(pointer + 8)
                };

                _floats = new List<float>();
                _coordinates = new List<Coordinate>();
                Coordinate c;

                // Each coordinate takes 8 bytes starting at offset 12: a 16-bit X, a float Z and a
                // 16-bit Y, so the three end at offset 36.
                for (int i = 0; i < 3; i++)
                {
                    c = new Coordinate();
                    // X and Y are stored as signed counts of 2-unit steps from Coordinate.Origin.
                    // Example: a stored value of 100 gives Origin.X + 200.
                    c.X = Coordinate.Origin.X + 2 * data.GetInt16(pointer + 8 * i + 12);
                    c.Z = data.GetFloat(pointer + 8 * i + 14);
                    c.Y = Coordinate.Origin.Y + 2 * data.GetInt16(pointer + 8 * i + 18);
                    Coordinates.Add(c);
                }

                // The four floats fill offsets 36–51, which is why inner sets are 52 bytes apart.
                for (int i = 0; i < 4; i++)
                {
                    Floats.Add(data.GetFloat(pointer + 36 + 4 * i));
                }
            }
        }

        #endregion
    }
}
