// Test helper: writes a whole game as a plain replay (format 3), one enciphered action per packet
// (PacketBuilder, opcodes from ReplayDecoder's table), in the payload layouts the message classes
// read. Times are in seconds; packets are written in the order they are added.
using System;
using System.Collections.Generic;
using System.IO;
using Stats.DataModel;
using Stats.Decoding;
using Stats.Messages;

/// <summary>
/// Collects one packet per call in call order and writes them as a plain format-3 replay. Every
/// builder method returns this for chaining.
/// </summary>
public class GameBuilder
{
    /// <summary>
    /// These are the champion entity IDs used by TwoPlayers: Blue gets team byte 1 and Purple team
    /// byte 0.
    /// </summary>
    public const uint Blue = 0x40000050, Purple = 0x40000051;
    readonly List<Utils.Packet> packets = new List<Utils.Packet>();
    readonly string version;
    /// <summary>
    /// The outer message ID is bumped per packet so that no two packets share one. Once a team
    /// setup from Name has been read, the decoder drops repeated action IDs.
    /// </summary>
    ushort id = 1;

    public GameBuilder(string version = "1.0.0.135") { this.version = version; }

    /// <summary>Blue Annie/Alice (account 1001) and purple Ashe/Bob (account 1002).</summary>
    public static GameBuilder TwoPlayers(int turrets, string version = "1.0.0.135")
    {
        // Adds the turrets, then both champion spawns in slots 2 and 7, then the two name setups,
        // all at time 0.
        return new GameBuilder(version).Turrets(turrets).Champion(Blue, 1, "Alice", "Annie", 2).Champion(Purple, 0, "Bob", "Ashe", 7)
            .Name(1001, "Alice").Name(1002, "Bob");
    }

    public string Write(string path) { return TestReplay.WritePlain(path, 3, version, PacketBuilder.CommandLine(), packets); }

    public GameData Game()
    {
        // Each call gets a unique file name. The finally block deletes the file whether GameData's
        // constructor returns or throws.
        string path = Write(Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".rpl"));
        try { return new GameData(new Stats.Utils.ReplayFile(path)); }
        finally { File.Delete(path); }
    }

    public GameBuilder Act<T>(float t, uint entity, params byte[] data)
    {
        // Converts seconds to milliseconds for Build; t = 2.5 gives 2500.
        packets.Add(new PacketBuilder().Action(id++, ReplayDecoder.OpcodeOf<T>(), entity, data).Build(t * 1000f));
        return this;
    }

    public GameBuilder Name(int account, string name) { packets.Add(new PacketBuilder().TeamSetup(id++, account, name).Build(0)); return this; }

    public GameBuilder StatUpdate(float t, uint entity, params (byte, byte, float)[] values)
    {
        packets.Add(new PacketBuilder().StatUpdates(id++, new StatBlock(entity, values)).Build(t * 1000f));
        return this;
    }

    /// <summary>A payload of the given size with values written at offsets: (offset, int/uint/float/byte/string).</summary>
    public static byte[] Bytes(int size, params object[] at)
    {
        // Arguments come in (offset, value) pairs. int, uint and float take 4 bytes, short 2, byte
        // 1, and a string its UTF-8 bytes plus a zero. A bare literal is an int, so single bytes
        // need a byte cast. The list grows when a value runs past size, and later pairs overwrite
        // earlier ones where they overlap.
        var b = new List<byte>(new byte[size]);
        for (int i = 0; i < at.Length; i += 2)
        {
            int o = (int)at[i];
            object v = at[i + 1];
            byte[] x = v is int n ? BitConverter.GetBytes(n) : v is uint u ? BitConverter.GetBytes(u) : v is float f ? BitConverter.GetBytes(f)
                : v is byte y ? new[] { y } : v is short s ? BitConverter.GetBytes(s) : PacketBuilder.Str((string)v);
            while (b.Count < o + x.Length) b.Add(0);
            for (int k = 0; k < x.Length; k++) b[o + k] = x[k];
        }
        return b.ToArray();
    }

    public GameBuilder Turrets(int count, uint first = 0x40000001)
    {
        // Turret IDs run from first to first + count - 1, named Turret_0 upward.
        for (uint i = 0; i < count; i++) Turret(first + i, "Turret_" + i);
        return this;
    }
    public GameBuilder Turret(uint tid, string name) { return Act<TurretSpawnMessage>(0, 0, Bytes(5, 0, tid, 5, name)); }
    public GameBuilder Champion(uint cid, byte team, string summoner, string champion, int slot = 0)
    {
        // Writes the ID at 0, the slot Int32 at 4, the team at 10, slot + 1 at 13, the summoner at
        // 18 and the champion at 146. With Annie the payload grows to 152 bytes.
        return Act<ChampionSpawnMessage>(0, 0, Bytes(146, 0, cid, 4, slot, 10, team, 13, (byte)(slot + 1), 18, summoner, 146, champion));
    }
    /// <summary>
    /// The spawner is the action entity, and the minion ID sits at 0.
    /// </summary>
    public GameBuilder Minion(uint spawner, uint mid, byte wave, byte type) { return Act<MinionSpawnMessage>(0, spawner, Bytes(11, 0, mid, 5, wave, 6, type)); }
    public GameBuilder Monster(uint mid, string name, byte camp) { return Act<MonsterSpawnMessage>(0, 0, Bytes(314, 0, mid, 41, name, 313, camp)); }
    /// <summary>
    /// The projectile ID is the action entity, and the firer goes at 0x6c.
    /// </summary>
    public GameBuilder Projectile(uint pid, uint firer) { return Act<ProjectileSpawnMessage>(0, pid, Bytes(180, 0x6c, firer)); }
    public GameBuilder Placeable(uint pid, string name) { return Act<PlaceableSpawnMessage>(0, 0, Bytes(110, 0, pid, 38, name)); }

    public GameBuilder Kill(float t, uint killed, uint killer, float gold = 300f, params uint[] assisters)
    {
        // Writes the killer at 1, the gold at 5 and the assister count at 9, with assister IDs
        // from 13. The 29 bytes hold four assisters, since 13 + 16 = 29. A fifth makes CopyTo
        // throw, because this array does not grow.
        var b = Bytes(29, 1, killer, 5, gold, 9, assisters.Length);
        for (int i = 0; i < assisters.Length; i++) BitConverter.GetBytes(assisters[i]).CopyTo(b, 13 + 4 * i);
        return Act<BasicKillMessage>(t, killed, b);
    }
    public GameBuilder Assist(float t, uint assister, uint killed, uint killer) { return Act<AssistNotifyMessage>(t, assister, Bytes(33, 1, killed, 29, killer)); }
    public GameBuilder Death(float t, uint killed, uint killer) { return Act<NonChampionDeathMessage>(t, killed, Bytes(11, 0, killer)); }
    public GameBuilder Building(float t, uint building, uint killer) { return Act<BuildingDestroyedMessage>(t, building, Bytes(4, 0, killer)); }
    public GameBuilder Respawn(float t, uint champ) { return Act<ChampionRespawnMessage>(t, champ, Bytes(16)); }
    public GameBuilder Gold(float t, uint earner, uint source) { return Act<GoldAwardMessage>(t, 0, Bytes(12, 0, earner, 4, source, 8, 25f)); }
    public GameBuilder EffectStart(float t, uint target, int effect) { return Act<EffectStartMessage>(t, target, Bytes(20, 4, effect)); }
    public GameBuilder EffectEnd(float t, uint target, int effect) { return Act<EffectEndMessage>(t, target, Bytes(5, 1, effect)); }
    public GameBuilder PowerUse(float t, uint attacker, int power) { return Act<PowerUseMessage>(t, attacker, Bytes(37, 1, power, 6, attacker)); }

    /// <summary>The 1.0.0.135 to 137 layout: item number at 0, slot at 4, quantity at 5, 8 bytes.</summary>
    public GameBuilder Buy(float t, uint player, byte slot, short item, byte qty = 1) { return Act<ItemBuyMessageBase>(t, player, Bytes(8, 0, item, 4, slot, 5, qty)); }
    public GameBuilder Sell(float t, uint player, byte slot, byte left) { return Act<ItemSellMessage>(t, player, slot, left); }
    public GameBuilder Use(float t, uint player, byte slot, byte left) { return Act<ItemUseMessage>(t, player, slot, left, 0); }
    /// <summary>
    /// Writes a set count of 1 at 1, the slot at 2, the quantity at 3 and the item Int32 at 4.
    /// </summary>
    public GameBuilder Refresh(float t, uint player, byte slot, byte qty, int item) { return Act<EntityRefreshMessage>(t, player, Bytes(28, 1, (byte)1, 2, slot, 3, qty, 4, item)); }

    public GameBuilder Info(uint player, int[] runes, (int id, byte count)[] masteries, int spell1, int spell2)
    {
        // Spells go at 120 and 124, runes as Int32s from 0, and masteries as an id plus a count
        // byte every 5 bytes from 128. Up to 30 runes fit below 120, and 80 masteries fit, the
        // last one ending at 527.
        var b = Bytes(529, 120, spell1, 124, spell2);
        for (int i = 0; i < runes.Length; i++) BitConverter.GetBytes(runes[i]).CopyTo(b, 4 * i);
        for (int i = 0; i < masteries.Length; i++) { BitConverter.GetBytes(masteries[i].id).CopyTo(b, 128 + 5 * i); b[132 + 5 * i] = masteries[i].count; }
        return Act<SummonerInfoMessage>(0, player, b);
    }
}
