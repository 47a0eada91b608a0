/*
 * Decodes a payload from a list of value types supplied by the caller. One cursor walks the bytes,
 * each type reads its own width and moves the cursor, and the results land in Data in the same
 * order as ValueTypes. Names default to index strings when none are given. Running short of data
 * is reported as a decode error, and bytes left after the last type are kept as one extra slice at
 * the end of Data.
 */
using System;
using System.Collections.Generic;
using Stats.Decoding;
using Stats.DataModel;

namespace Stats.Messages
{
    public class MultiValueMessage : ActionMessage
    {
        public List<MessageValueType> ValueTypes
        {
            get;
            protected set;
        }

        public List<string> Names
        {
            get;
            protected set;
        }

        /// <summary>
        /// Get the values of the data inside this message.
        /// </summary>
        public List<Object> Data
        {
            get;
            protected set;
        }

        public int Opcode
        {
            get;
            protected set;
        }

        public MultiValueMessage(float ts, uint activeEntID, byte[] data, int opcode, List<MessageValueType> valtypes, List<string> names = null) : base(ts, activeEntID)
        {
            ValueTypes = valtypes;
            ByteData = data;

            // Default names are "0", "1" and so on, one per value type, so Names.Count equals
            // ValueTypes.Count. A supplied list is used as given, and its length is not checked
            // against the types.
            if (names == null)
            {
                Names = new List<string>();
                for (var i = 0; i < ValueTypes.Count; i++)
                    Names.Add(i.ToString());
            }
            else
            {
                Names = names;
            }

            Data = new List<Object>();
            Opcode = opcode;
            // Byte offset of the next value; each case below moves it forward by the width it
            // read.
            var pointer = 0;

            foreach (var vt in ValueTypes)
            {
                try
                {
                    // A value type with no case here adds nothing to Data and leaves the pointer
                    // where it was, so Data can end up shorter than ValueTypes.
                    switch (vt)
                    {
                        case MessageValueType.BYTE:
                            Data.Add(data[pointer++]);
                            break;


                        case MessageValueType.COORDINATE:
                            Data.Add(data.GetCoordinate(pointer));
                            pointer += 12;
                            break;


                        case MessageValueType.FLOAT:
                            Data.Add(data.GetFloat(pointer));
                            pointer += 4;
                            break;


                        case MessageValueType.INT:
                            Data.Add(data.GetInt32(pointer));
                            pointer += 4;
                            break;


                        case MessageValueType.SHORT:
                            Data.Add(data.GetInt16(pointer));
                            pointer += 2;
                            break;


                        case MessageValueType.UINT:
                            Data.Add(data.GetUInt32(pointer));
                            pointer += 4;
                            break;

                        // UNK reads the same four bytes twice, once as a float and once as an int,
                        // and stores both in one UnknownStatValue so either view can be used
                        // later.
                        case MessageValueType.UNK:
                            Data.Add(new UnknownStatValue(data.GetFloat(pointer), data.GetInt32(pointer)));
                            pointer += 4;
                            break;
                        case MessageValueType.USHORT:
                            Data.Add(data.GetUInt16(pointer));
                            pointer += 2;
                            break;
                    }
                }
                catch (Exception e) when (e is ArgumentOutOfRangeException || e is IndexOutOfRangeException)
                {

                    // Wraps the read failure with the whole payload as hex, the failing type, the
                    // cursor position and the opcode, keeping the original exception as the inner
                    // one.
                    throw new MessageDecodeException(String.Format("Not enough data left in {0} for a {1} with pointer {2} and opcode {3}", BitConverter.ToString(data).Replace("-", ""), vt, pointer, opcode), e, data, null);

                }
            }
            // Example: types UINT, FLOAT, BYTE over 11 bytes move the pointer 0→4→8→9, so bytes
            // 9–10 are added as a fourth entry. Data then has four entries against three names.
            if (pointer < data.Length)
                Data.Add(data.GetSlice(pointer, data.Length));
        }
    }
}
