/*
 * Pulls messages from a MessageStream until it returns null and stores them with timestamps
 * rebased to the first clock sync.
 */
using System.Collections.Generic;
using Stats.Decoding;
using Stats.Messages;

namespace Stats.DataModel
{
    public class LolMessageDump : List<LolMessage>
    {
        private bool isClockSynced;
        private float syncAmount;

        internal LolMessageDump(MessageStream dataStream)
        {
            isClockSynced = false;
            syncAmount = 0;

            for (LolMessage msg = dataStream.GetNextMessage(); msg != null; msg = dataStream.GetNextMessage())
            {
                // Only the first ClockSyncMessage takes this branch; any later one is shifted like
                // other messages.
                if (!isClockSynced && msg is ClockSyncMessage)
                {
                    ClockSyncMessage clkMsg = msg as ClockSyncMessage;
                    isClockSynced = true;
                    
                    foreach (LolMessage prevMsg in this)
                    {
                        // Messages stored before the sync, kept unshifted while syncAmount was 0,
                        // all get a timestamp just below zero.
                        prevMsg.Timestamp = -0.0001f;
                    }
                    syncAmount = clkMsg.Timestamp - clkMsg.Timesync;
                    msg.Timestamp = clkMsg.Timesync;
                }
                else
                {
                    // Example: if the first sync had a raw timestamp of 12.5 and a Timesync of 2.0,
                    // a later message at 20.0 is stored at 9.5.
                    msg.Timestamp -= syncAmount;
                }
                this.Add(msg);
            }
        }
    }
}
