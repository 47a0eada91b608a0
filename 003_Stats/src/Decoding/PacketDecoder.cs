/*
 * Splits captured replay packets into deciphered payload groups. Subclasses then turn these groups
 * into LolMessage objects. The constructor builds a Blowfish decipherer from the replay's base64
 * key. parsePacket reads the packet header, tracks a wrapping game tick when one is present, then
 * walks big-endian 16-bit opcodes. It deciphers and collects pathing, stat update, action, team
 * setup and chat payloads as OuterMessage values, and steps over other opcodes by their length
 * fields. Action messages are filtered by id using counters and buffers that persist across calls.
 * parseActionGroup splits one deciphered action payload into per-entity skeletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Messages;

namespace Stats.Decoding
{
    /// <summary>
    /// Subclasses supply DecodePacket. The fields below keep their values from one parsePacket call
    /// to the next, so the game tick wrap count and the action id filter both depend on packets
    /// arriving in capture order.
    /// </summary>
    abstract class PacketDecoder
    {
        protected Blowfish decrypter;

        /// <summary>
        /// Last in-sequence action message id per opcode; 0 means no baseline has been taken yet.
        /// </summary>
        private Dictionary<int, int> _codeCounters;
        /// <summary>
        /// Ids that arrived ahead of the counter, kept until the counter catches up so that repeats
        /// of them can be rejected.
        /// </summary>
        private Dictionary<int, List<int>> _buffers;
        /// <summary>
        /// Becomes true at the first team setup message; until then action messages are emitted
        /// without any id checks.
        /// </summary>
        private bool _startedActions;

        protected bool debugMode = false;

        /// <summary>
        /// Counts wraparounds of the 16-bit game tick, as detected in parsePacket.
        /// </summary>
        private int _gameTickLoops = 0;
        private int _gameTickCounter = 0;

        public abstract IEnumerable<LolMessage> DecodePacket(float ts, byte[] bytes);

        public List<Exception> DecodingExceptions { get; protected set; }

        /// <summary>
        /// Groups that parsePacket skips without deciphering; only Contains is used, so adding a
        /// type twice changes nothing.
        /// </summary>
        private List<MessageType> parseTypesDisabled = new List<MessageType>();

        /// <summary>
        /// If the replay's key string is not valid base64, Convert.FromBase64String throws and no
        /// decoder is built.
        /// </summary>
        public PacketDecoder(Utils.ReplayFile basefile, bool debug = false)
        {
            // Blowfish key is base64 decoded before being used.
            var key = Convert.FromBase64String(basefile.encryptionKey);
            decrypter = new Blowfish(key);

            _codeCounters = new Dictionary<int, int>();
            _buffers = new Dictionary<int, List<int>>();

            // The action case looks up these dictionaries by its own opcode, 34307, so that entry
            // must exist before any action message is parsed.
            _codeCounters[34307] = 0;
            _codeCounters[18692] = 0;

            _buffers[34307] = new List<int>();
            _buffers[18692] = new List<int>();

            _startedActions = false;

            _gameTickLoops = 0;
            _gameTickCounter = 0;

            DecodingExceptions = new List<Exception>();

            debugMode = debug;
        }

        /// <summary>
        /// Takes effect on later parsePacket calls. A disabled group's bytes are still stepped over
        /// by length, so the walk stays aligned.
        /// </summary>
        public void DisableParseType(MessageType type)
        {
            parseTypesDisabled.Add(type);
        }

        /// <summary>
        /// Returns messages in packet order. Throws PacketDecodeException for an unrecognised
        /// header marker, or for any failure while walking opcodes; the exception carries the
        /// packet, an offset and the messages gathered so far.
        /// </summary>
        protected virtual IEnumerable<OuterMessage> parsePacket(byte[] data)
        {
            var messages = new List<OuterMessage>();
    
            // Whether the packet was a spectator packet changes startingbyte
            Int32 startingByte = 4;

            // Marker 128 is a two-byte marker followed by a big-endian game tick, so opcodes start
            // at offset 8; marker 0 has no tick, and opcodes start at 6.
            if (data[startingByte] == 128 && (data.Length >= startingByte + 4))
            {
                // We have found a game tick packet, skip past
                startingByte += 2;
                var gameTick = PacketDecoder.ReadBigEndianUInt16(data, startingByte);
                startingByte += 2;

                // A drop of more than 50000 is taken as the tick wrapping: a previous tick of
                // 65500 and a new one of 10 differ by 65490, so _gameTickLoops rises by one, while
                // smaller drops are ignored.
                if ((_gameTickCounter - gameTick) > 50000)
                    _gameTickLoops += 1;

                _gameTickCounter = gameTick;
            }
            else if (data[startingByte] == 0)
            {
                // We have found a packet with no GameTick, skip past
                startingByte += 2;
            }
            else if (data.Length >= (startingByte + 2) && PacketDecoder.ReadBigEndianUInt16(data, startingByte) == 0xFFFF)
            {
                // A 0xFFFF marker yields an empty list without reading any opcodes.
                return messages;
            }
            else
            {
                throw new PacketDecodeException("Unknown main code at start of packet", null, data, 0, messages);
            }

            // Stops once fewer than two bytes remain, since each opcode takes two.
            while (startingByte < (data.Length - 1))
            {
                try
                {
                    var opcode = PacketDecoder.ReadBigEndianUInt16(data, startingByte);
                    startingByte += 2;

                    // Every 0x01NN opcode is handled as 0x0100
                    if ((opcode & 0xFF00) >> 8 == 0x01)
                        opcode = 0x100;

                    // Opcodes of the form 0x01NN were folded to 0x100 above; 0x0142, for example,
                    // reaches the ping case and skips six bytes.
                    UInt16 message_id;
                    UInt16 message_length;
                    byte[] message_payload;

                    switch (opcode)
                    {
                        // 0x4904: Pathing action
                        case 0x4904:
                            // Pathing layout is two unread bytes, an id, a length, then the
                            // payload at offset 6. The offset moves past the payload before any
                            // early break, so the walk stays aligned.
                            message_id = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 4);
                            message_payload = data.Skip(startingByte + 6).Take(message_length).ToArray();
                            startingByte += 6 + message_length;

                            // Deciphering is skipped only when both possible groups are disabled,
                            // because which group applies is known only after deciphering.
                            if ((parseTypesDisabled.Contains(MessageType.PathingGroup) && parseTypesDisabled.Contains(MessageType.StatUpdateGroup)))
                                break;

                            // Only whole 8-byte blocks are deciphered: a 21-byte payload has its
                            // first 16 bytes decoded and its last 5 left as read.
                            decrypter.Decipher(message_payload, message_payload.Length / 8 * 8);

                            // The group is chosen from byte 10 of the deciphered payload, so
                            // shorter payloads are dropped.
                            if (message_payload.Length < 11)
                                break;

                            // Statups are 03, pathing msgs are 00
                            if (message_payload[10] == 0x00)
                                messages.Add(new OuterMessage(MessageType.PathingGroup, message_payload)); 
                            else
                                messages.Add(new OuterMessage(MessageType.StatUpdateGroup, message_payload));
                            break;
                        // 0x8603: Action message
                        case 34307:
                            message_id = PacketDecoder.ReadBigEndianUInt16(data, startingByte);

                            if (_startedActions)
                            {
                                // if first parsed message, use first message_id
                                if (_codeCounters[opcode] == 0)
                                    _codeCounters[opcode] = message_id;
                                else
                                {
                                    // message is older than last message, skip past it
                                    if (message_id <= _codeCounters[opcode] || (_buffers[opcode].Contains(message_id)))
                                    {
                                        // Stale or repeated ids are stepped over by header plus
                                        // declared length, and are neither deciphered nor emitted.
                                        startingByte += 4 + PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                                        break;
                                    }

                                    // if in line, read from message
                                    if ((_codeCounters[opcode] + 1) == message_id)
                                    {
                                        // With the counter at 10, id 11 sets it to 11. If 12 and
                                        // 13 were buffered, the loop then moves it to 13 and
                                        // removes both ids, so later copies of them fail the check
                                        // above.
                                        _codeCounters[opcode] += 1;

                                        while (_buffers[opcode].Contains((_codeCounters[opcode] + 1)))
                                        {
                                            _codeCounters[opcode] += 1;
                                            _buffers[opcode].Remove(_codeCounters[opcode]);
                                        }
                                    }
                                    // if message ahead of count, store it
                                    else
                                    {
                                        // Ahead ids are still emitted now; buffering only records
                                        // them. For example, with the counter at 10, id 15 is
                                        // emitted and stored.
                                        _buffers[opcode].Add(message_id);
                                    }
                                }
                            }
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                            message_payload = data.Skip(startingByte + 4).Take(message_length).ToArray();

                            // Disabling ActionGroup skips deciphering and emitting, but id
                            // tracking above still runs.
                            if (!parseTypesDisabled.Contains(MessageType.ActionGroup))
                            {
                                decrypter.Decipher(message_payload, message_payload.Length / 8 * 8);

                                messages.Add(new OuterMessage(MessageType.ActionGroup, message_payload));
                            }
                            startingByte += 4 + message_length;

                            break;
                        // 0x8606: Team Setup message (including Summoner Name messages)
                        case 34310:
                            message_id = PacketDecoder.ReadBigEndianUInt16(data, startingByte);
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                            message_payload = data.Skip(startingByte + 4).Take(message_length).ToArray();
                            
                            if (!parseTypesDisabled.Contains(MessageType.TeamSetup))
                            {
                                decrypter.Decipher(message_payload, message_payload.Length / 8 * 8);
                                messages.Add(new OuterMessage(MessageType.TeamSetup, message_payload));
                            }
                            startingByte += 4 + message_length;
                            // Turns on action id filtering for all later packets handled by this
                            // instance.
                            _startedActions = true;
                            break;
                        // 0x8605: Chat message
                        case 34309:
                            message_id = PacketDecoder.ReadBigEndianUInt16(data, startingByte);
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                            message_payload = data.Skip(startingByte + 4).Take(message_length).ToArray();
                            
                            if (!parseTypesDisabled.Contains(MessageType.ChatMessage))
                            {
                                decrypter.Decipher(message_payload, (message_length / 8) * 8);
                                messages.Add(new OuterMessage(MessageType.ChatMessage, message_payload));
                            }
                            startingByte += 4 + message_length;
                            break;
                        // 0x8600: Item Buy message
                        case 34304:
                            // Item buy payloads are stepped over without being read or emitted.
                            message_id = PacketDecoder.ReadBigEndianUInt16(data, startingByte);
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                            startingByte += 4 + message_length;
                            break;
                        // These opcodes use a six-byte header with the length at offset 4, as
                        // pathing does; their bodies are skipped.
                        case 1793:
                        case 1796:
                        case 18689:
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 4);
                            startingByte += 6 + message_length;
                            break;
                        case 34819:
                            message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 4);
                            startingByte += 6 + message_length;
                            break;
                        // Ends the walk and ignores any bytes that remain.
                        case 33791:
                            startingByte = data.Length;
                            break;
                        // button messages
                        case 34303:
                            // Button messages occupy two bytes after the opcode.
                            startingByte += 2;
                            break;
                        case 256: // ping message
                            startingByte += 6;
                            break;
                        // Advances past only the two opcode bytes.
                        case 34305:
                            break;
                        default:
                            // Other 0x8NNN opcodes have a four-byte header with the length at
                            // offset 2 and are skipped. Any remaining unknown opcode moves the
                            // offset only past its own two bytes.
                            if ((opcode & 0xF000) >> 12 == 0x8)
                            {
                                // Unhandled UI messages all 0x8NNN
                                message_length = PacketDecoder.ReadBigEndianUInt16(data, startingByte + 2);
                                startingByte += 4 + message_length;
                            }

                            break;
                    }
                }
                catch (Exception e)
                {
                    // startingByte is wherever the walk stood when the failure happened, which
                    // helps locate the bad message.
                    throw new PacketDecodeException("Failed decode at packet level", e, data, startingByte, messages);
                }
            }
            return messages;
        }

        /// <summary>
        /// A first byte other than 0xFF means the payload holds one message: opcode at byte 0,
        /// entity id at bytes 1 to 4, data from byte 5. Otherwise it is a group whose later records
        /// are compressed against the previous one.
        /// </summary>
        protected IEnumerable<ActionMessageSkeleton> parseActionGroup(byte[] data)
        {
            var messages = new List<ActionMessageSkeleton>();
            
            int startingByte = 0;

            int groupCount = 0;
            uint entityID = 0;
            int opcode = 0;

            int msgLength = 0;

            if (data[0] != 0xFF)
            {
                // Opcode first message is always sent
                opcode = data[0];
                // Set base entityID
                entityID = data.GetUInt32(1);

                messages.Add(new ActionMessageSkeleton() {
                    ActiveEntityID = entityID,
                    Data = data.GetSlice(5, data.Length),
                    Opcode = opcode
                });

            } else {
                // Group count is how many messages are in action message
                groupCount = data[1];

                // Opcode first message is always sent
                opcode = data[3];
                // Set base entityID
                entityID = data.GetUInt32(4);

                // data[2] also counts the opcode and entity id bytes. A value of 12 gives 7 data
                // bytes starting at offset 8, and the next record starts at 15.
                msgLength = data[2] - 5;

                messages.Add(new ActionMessageSkeleton() {
                    ActiveEntityID = entityID,
                    Data = data.GetSlice(8, 8+msgLength),
                    Opcode = opcode
                });

                startingByte = 8 + msgLength;

                // Each later record starts with a mask byte. Bit 0 clear means a new opcode byte
                // follows, and bit 1 clear means a full entity id follows. The top six bits hold
                // the length.
                for (int i = 1; i < groupCount; i++)
                {
                    // Reserve for masks
                    byte mask = data[startingByte++];

                    // Is opcode? (0 is opcode)
                    if ((mask % 2) == 0)
                        opcode = data[startingByte++];

                    // Entity ID delta or entirely new entityID
                    if (((mask >> 1) % 2) == 0)
                    {
                        // Replaces the entity id outright; later delta records build on this
                        // value.
                        entityID = data.GetUInt32(startingByte);
                        startingByte += 4;
                    }
                    else
                    {
                        // The delta is signed: entity 1000 with delta byte 0xFE becomes 998.
                        entityID = (uint)((sbyte)data[startingByte++] + entityID);
                    }

                    // Read msgLength
                    // Read it from the next byte if all length bits of the mask are set
                    if ((mask >> 2) == 0x3F)
                        msgLength = data[startingByte++];
                    else
                        msgLength = (mask >> 2);

                    // Mask 0x0B keeps the opcode, applies a delta and gives length 2. Mask 0xFC
                    // has all six length bits set, so the length is read from the next byte
                    // instead.
                    messages.Add(new ActionMessageSkeleton() {
                        ActiveEntityID = entityID,
                        Data = data.GetSlice(startingByte, startingByte + msgLength),
                        Opcode = opcode
                    });

                    startingByte += msgLength;
                }               
            }

            return messages;
        }

        /// <summary>
        /// High byte first, so {0x86, 0x03} reads as 34307; pointer + 1 must lie inside the array.
        /// </summary>
        protected static UInt16 ReadBigEndianUInt16(byte[] bytedata, int pointer)
        {
            return (UInt16)((bytedata[pointer] << 8) + bytedata[pointer + 1]);
        }
    }
}
