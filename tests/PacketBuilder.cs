// Test helper: builds raw game packets in the layout PacketDecoder.parsePacket reads (4 header
// bytes, then 0x00 + 1 byte, then outer messages), each outer payload enciphered with the Blowfish
// key (whole 8-byte blocks only, the rest left plain). Usage:
//   new PacketBuilder().Action(1, op, ent, data).Chat(2, 0, true, "hi").Build(1500f)  // time in ms
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

public struct Act
{
    public int Opcode; public uint Entity; public byte[] Data;
    public Act(int opcode, uint entity, params byte[] data) { Opcode = opcode; Entity = entity; Data = data; }
}

public struct StatBlock
{
    public uint Entity; public (byte Group, byte Bit, float Value)[] Values;
    public StatBlock(uint entity, params (byte, byte, float)[] values) { Entity = entity; Values = values; }
}

public class PacketBuilder
{
    /// <summary>Base64 of the 16 bytes 0x00..0x0F.</summary>
    public const string Key = "AAECAwQFBgcICQoLDA0ODw==";
    /// <summary>Command line "ip port key accountid" carrying the key.</summary>
    public static string CommandLine(string key = Key, string accountId = "12345") { return "127.0.0.1 5100 " + key + " " + accountId; }

    readonly byte[] key;
    readonly List<byte> body = new List<byte>();

    public PacketBuilder(string base64Key = Key) { key = Convert.FromBase64String(base64Key); }

    /// <summary>One action (0x8603): opcode byte, entity ID, data.</summary>
    public PacketBuilder Action(ushort id, int opcode, uint entity, params byte[] data)
    {
        return Outer(0x8603, id, Cat(new[] { (byte)opcode }, BitConverter.GetBytes(entity), data));
    }

    /// <summary>An 0xFF action group; later actions use the short forms (same opcode, ID delta, length in mask) where they fit.</summary>
    public PacketBuilder ActionGroup(ushort id, params Act[] acts)
    {
        var p = new List<byte> { 0xFF, (byte)acts.Length, (byte)(acts[0].Data.Length + 5), (byte)acts[0].Opcode };
        p.AddRange(BitConverter.GetBytes(acts[0].Entity));
        p.AddRange(acts[0].Data);
        for (int i = 1; i < acts.Length; i++)
        {
            Act a = acts[i], prev = acts[i - 1];
            long delta = (long)a.Entity - prev.Entity;
            bool sameOp = a.Opcode == prev.Opcode, small = delta >= -128 && delta <= 127;
            int len = Math.Min(a.Data.Length, 0x3F);
            p.Add((byte)((len << 2) | (small ? 2 : 0) | (sameOp ? 1 : 0)));
            if (!sameOp) p.Add((byte)a.Opcode);
            if (small) p.Add((byte)(sbyte)delta); else p.AddRange(BitConverter.GetBytes(a.Entity));
            if (len == 0x3F) p.Add((byte)a.Data.Length);
            p.AddRange(a.Data);
        }
        return Outer(0x8603, id, p.ToArray());
    }

    /// <summary>A stat-update group (0x4904): count at 9, blocks from 10 (mask, entity, group masks, values).</summary>
    public PacketBuilder StatUpdates(ushort id, params StatBlock[] blocks)
    {
        var p = new List<byte>(new byte[9]) { (byte)blocks.Length };
        foreach (var b in blocks)
        {
            var groups = b.Values.GroupBy(v => v.Group).OrderBy(g => g.Key).ToList();
            p.Add((byte)groups.Aggregate(0, (m, g) => m | (1 << g.Key)));
            p.AddRange(BitConverter.GetBytes(b.Entity));
            foreach (var g in groups)
            {
                var vals = g.OrderBy(v => v.Bit).ToList();
                p.AddRange(BitConverter.GetBytes(vals.Aggregate(0u, (m, v) => m | (1u << v.Bit))));
                foreach (var v in vals) p.AddRange(BitConverter.GetBytes(v.Value));
            }
        }
        var payload = p.ToArray();
        Add(0x49, 0x04, 0, 0);
        Add((byte)(id >> 8), (byte)id, (byte)(payload.Length >> 8), (byte)payload.Length);
        return Add(Encipher(key, payload));
    }

    /// <summary>A summoner-name team setup (0x8606): 0x66 at 0, account ID at 8, name from 24.</summary>
    public PacketBuilder TeamSetup(ushort id, int accountId, string name)
    {
        var p = new byte[24]; p[0] = 0x66;
        BitConverter.GetBytes(accountId).CopyTo(p, 8);
        return Outer(0x8606, id, Cat(p, Str(name)));
    }

    /// <summary>A chat message (0x8605): player at 0, 0 at 4 for all, text from 12.</summary>
    public PacketBuilder Chat(ushort id, int player, bool all, string text)
    {
        var p = new byte[12];
        BitConverter.GetBytes(player).CopyTo(p, 0);
        p[4] = (byte)(all ? 0 : 1);
        return Outer(0x8605, id, Cat(p, Str(text)));
    }

    /// <summary>Any outer message with the 4-byte header (id, length) and an enciphered payload.</summary>
    public PacketBuilder Outer(ushort code, ushort id, byte[] payload)
    {
        Add((byte)(code >> 8), (byte)code, (byte)(id >> 8), (byte)id, (byte)(payload.Length >> 8), (byte)payload.Length);
        return Add(Encipher(key, payload));
    }

    /// <summary>Raw bytes appended as they are.</summary>
    public PacketBuilder Add(params byte[] bytes) { body.AddRange(bytes); return this; }

    public Utils.Packet Build(float timeMs)
    {
        var bytes = Cat(new byte[] { 0, 0, 0, 0, 0, 0 }, body.ToArray());
        return new Utils.Packet { time = timeMs, bytes = bytes, length = bytes.Length, type = 1 };
    }

    public static byte[] Encipher(byte[] key, byte[] data)
    {
        var bf = new BlowfishEngine();
        bf.Init(true, new KeyParameter(key));
        var res = (byte[])data.Clone();
        for (int i = 0; i + 8 <= res.Length; i += 8) bf.ProcessBlock(res, i, res, i);
        return res;
    }

    public static byte[] Str(string s) { return Cat(Encoding.UTF8.GetBytes(s), new byte[1]); }
    public static byte[] Cat(params byte[][] parts) { return parts.SelectMany(x => x).ToArray(); }
}
