/*
 * Groups an opcode, an entity ID and raw data bytes into one value.
 */
using System;
using Utils;

namespace Stats.Decoding
{
	internal struct ActionMessageSkeleton
	{
		public Int32 Opcode;
		public UInt32 ActiveEntityID;
		public Byte[] Data;
	}
}
