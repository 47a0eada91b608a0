/*
 * Turns one raw packet into a list of typed messages. The packet is first split into outer
 * messages. Each one is routed by its type to action-group parsing, stat-update reading, team
 * setup or chat decoding, and the results are appended in packet order. Failures are contained per
 * outer message: decode exceptions still add whatever messages they managed to build. In debug
 * mode every caught exception is saved in DecodingExceptions for later inspection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Stats.Utils;
using Stats.Messages;
using Stats.DataModel;
using Stats.Decoding;


namespace Stats.Decoding
{
    abstract class Decoder : PacketDecoder
    {
        public Decoder(ReplayFile basefile, bool debug = false)
            : base(basefile, debug) { }

        /// <summary>
        /// Turns the actions of one group into typed messages.
        /// </summary>
        protected abstract IEnumerable<LolMessage> interpretActionGroup(float ts, IEnumerable<ActionMessageSkeleton> actions);

        public override IEnumerable<LolMessage> DecodePacket(float ts, byte[] bytes)
        {
            List<LolMessage> messages = new List<LolMessage>();

            IEnumerable<OuterMessage> outerMessages = null;
            // If splitting fails part way, the outer messages finished before the failure are
            // still decoded below.
            try
            {
                outerMessages = parsePacket(bytes);
            }
            catch (PacketDecodeException ex)
            {
                outerMessages = ex.SuccessfulMessages;
                if (debugMode)
                {
                    DecodingExceptions.Add(ex);
                }
            }


            IEnumerable<LolMessage> newMessages;
            IEnumerable<ActionMessageSkeleton> actions;
            foreach (OuterMessage message in outerMessages)
            {
                newMessages = null;

                // Message types other than the four handled here produce no output.
                switch (message.MessType)
                {
                    case MessageType.ActionGroup:
                        // A MessageDecodeException keeps its partial results. Any other exception
                        // discards this group's messages, but the loop continues with the next
                        // outer message.
                        try
                        {
                            actions = parseActionGroup(message.Data);
                            newMessages = interpretActionGroup(ts, actions);
                            messages.AddRange(newMessages);
                        }
                        catch (MessageDecodeException ex)
                        {
                            messages.AddRange(ex.SuccessfulMessages);
                            if (debugMode)
                            {
                                DecodingExceptions.Add(ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            if(debugMode)
                            {
                                DecodingExceptions.Add(ex);
                            }
                        }
                        break;

                    case MessageType.StatUpdateGroup:
                        try
                        {
                            newMessages = interpretStatUpdates(ts, message.Data);
                            messages.AddRange(newMessages);
                        }
                        catch (MessageDecodeException ex)
                        {
                            messages.AddRange(ex.SuccessfulMessages);
                            if (debugMode)
                            {
                                DecodingExceptions.Add(ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (debugMode)
                            {
                                DecodingExceptions.Add(ex);
                            }
                        }
                        break;

                    case MessageType.TeamSetup:
                        // A malformed team setup adds nothing; decoding goes on with the next
                        // outer message.
                        try
                        {
                            // Only team setup data whose first byte is 0x66 yields a message;
                            // other team setup data is skipped.
                            if(message.Data[0] == 0x66)
                            {
                                messages.Add(new SummonerNameMessage(ts, message.Data));
                            }
                        }
                        catch (Exception ex)
                        {
                            if (debugMode)
                            {
                                DecodingExceptions.Add(ex);
                            }         
                        }
                        break;

                    case MessageType.ChatMessage:
                        // As with team setup, a malformed chat message adds nothing.
                        try
                        {
                            messages.Add(new ChatMessage(ts, message.Data));
                        }
                        catch (Exception ex)
                        {
                            if (debugMode)
                            {
                                DecodingExceptions.Add(ex);
                            }
                        }
                        break;
                }
            }

            return messages;
        }

        /// <summary>
        /// Reads a stat update group. The block count is the byte at offset 9 and blocks follow
        /// from offset 10. Each StatUpdateMessage moves index past its own bytes, so the next block
        /// starts where the previous one ended.
        /// </summary>
        protected List<LolMessage> interpretStatUpdates(float ts, Byte[] data)
        {
            List<LolMessage> newMessages = new List<LolMessage>();

            int statUpdates = data[9];
            int index = 9 + 1;

            bool statUpdateSuccess = true;
            Exception thrownException = null;
            for (int i = 0; i < statUpdates; i++)
            {
                try
                {
                    // The loop stops at the first failure because every later block would start at
                    // a position the failed block never reached.
                    newMessages.Add(new StatUpdateMessage(ts, data, ref index));
                }
                catch (Exception ex)
                {
                    statUpdateSuccess = false;
                    // The unread remainder is represented by an UnparsedMessage holding the whole
                    // group buffer.
                    newMessages.Add(new UnparsedMessage(ts, data));
                    thrownException = ex;
                    break;
                }

            }

            if (!statUpdateSuccess)
            {
                // Example: with a count of 3 and the second block failing, the exception carries
                // the first StatUpdateMessage and one UnparsedMessage, which DecodePacket then
                // adds to its output.
                throw new MessageDecodeException("A stat update was malformed", thrownException, data, newMessages);
            }

            return newMessages;
        }
    }
}
