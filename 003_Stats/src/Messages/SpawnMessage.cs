/*
 * Base type for spawn messages; each subclass says which entity it spawned.
 */
using System;

namespace Stats.Messages
{
    public abstract class SpawnMessage : ActionMessage
    {
        public abstract UInt32 SpawnedEntityID { get; }

        public SpawnMessage(float ts, UInt32 activeEntID) : base(ts, activeEntID) { }
    }
}
