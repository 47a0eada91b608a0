/*
 * Tests that packets built with PacketBuilder, written to a temporary replay and read back through
 * ReplayFile.GetMessages, come out as the expected message objects. Decode stores the packets as a
 * plain format-3 file or as an LRF, and each test checks the message types in order, the
 * timestamps and the decoded fields. Opcodes come from ReplayDecoder's own table through Op, so
 * the tests follow that table rather than fixed numbers.
 */
using System;
using System.IO;
using System.Linq;
using Stats.DataModel;
using Stats.Decoding;
using Stats.Messages;
using Stats.Utils;
using Xunit;

[Collection("Utils")]
public class DecoderTests
{
    /// <summary>
    /// Returns the opcode that ReplayDecoder's table holds for message class T.
    /// </summary>
    static int Op<T>() { return ReplayDecoder.OpcodeOf<T>(); }

    static LolMessage[] Decode(string version, bool lrf, params Utils.Packet[] packets)
    {
        // Each call gets a fresh temp directory, so the file name can be fixed. The plain branch
        // uses format 3, which writes packets without a type field. The LRF inner stream always
        // carries one.
        string path = ReplayReaderTests.Temp(lrf ? "d.lrf" : "d.rpl");
        if (lrf) TestReplay.WriteLrf(path, version, PacketBuilder.CommandLine(), packets);
        else TestReplay.WritePlain(path, 3, version, PacketBuilder.CommandLine(), packets);
        return new ReplayFile(path).GetMessages(false).ToArray();
    }

    /// <summary>
    /// Returns a zero-filled buffer with value copied in at offset. CopyTo throws if value runs
    /// past size.
    /// </summary>
    static byte[] Bytes(int size, int offset, params byte[] value)
    {
        var b = new byte[size];
        value.CopyTo(b, offset);
        return b;
    }

    [Fact]
    public void DecodesReplayIntoMessages()
    {
        // The spawn payload is 146 bytes with the summoner name at 18. The champion name is
        // appended after it, so it starts at 146, and the entity ID is patched in at 0.
        byte[] spawn = PacketBuilder.Cat(Bytes(146, 18, PacketBuilder.Str("Summoner1")), PacketBuilder.Str("Annie"));
        BitConverter.GetBytes(0x40000050u).CopyTo(spawn, 0);
        // The second skill update takes the short form, with the same opcode and a delta of -2
        // from 0x40000050. The spawn's large jump forces a full entity ID.
        var msgs = Decode("1.0.0.135", true,
            new PacketBuilder().Chat(1, 3, true, "before sync").Build(500f),
            new PacketBuilder().TeamSetup(1, 4242, "Summoner1")
                .Action(1, Op<ClockSyncMessage>(), 0, BitConverter.GetBytes(5f)).Build(1000f),
            new PacketBuilder().ActionGroup(2,
                    new Act(Op<SkillUpdateMessage>(), 0x40000050, 1, 2, 0),
                    new Act(Op<SkillUpdateMessage>(), 0x4000004E, 3, 1, 0),
                    new Act(Op<ChampionSpawnMessage>(), 0x10000001, spawn))
                .StatUpdates(3, new StatBlock(0x40000050, (1, 2, 61.5f), (1, 4, 30f)))
                .Chat(4, 2, false, "gl hf").Build(3000f));

        // The 3 s packet gives 3 - 1 + 5 = 7. The team setup shares the sync's packet but comes
        // before the sync, so it keeps the pre-sync value.
        Assert.Equal(new[] { typeof(ChatMessage), typeof(SummonerNameMessage), typeof(ClockSyncMessage), typeof(SkillUpdateMessage),
            typeof(SkillUpdateMessage), typeof(ChampionSpawnMessage), typeof(StatUpdateMessage), typeof(ChatMessage) }, msgs.Select(m => m.GetType()));
        // Before the first clock sync: just below zero; after it: raw seconds rebased on Timesync 5 at 1 s.
        Assert.Equal(new[] { -0.0001f, -0.0001f, 5f, 7f, 7f, 7f, 7f, 7f }, msgs.Select(m => m.Timestamp));
        Assert.Equal("before sync", ((ChatMessage)msgs[0]).ChatText);
        var name = (SummonerNameMessage)msgs[1];
        Assert.Equal(4242, name.AccountID);
        Assert.Equal("Summoner1", name.SummonerName);
        var skills = msgs.OfType<SkillUpdateMessage>().ToArray();
        Assert.Equal(new uint[] { 0x40000050, 0x4000004E }, skills.Select(s => s.ActiveEntityID));
        Assert.Equal(new[] { 1, 3 }, skills.Select(s => s.SkillSlot));
        var champ = (ChampionSpawnMessage)msgs[5];
        Assert.Equal(0x40000050u, champ.EntityID);
        Assert.Equal("Summoner1", champ.SummonerName);
        Assert.Equal("Annie", champ.ChampionName);
        var stats = (StatUpdateMessage)msgs[6];
        Assert.Equal(0x40000050u, stats.EntityID);
        // The values in group 1 at bits 2 and 4 come back as raw 4-byte floats.
        Assert.Equal(61.5f, BitConverter.ToSingle(stats.Updates[StatKey.CHAMPION_AD], 0));
        Assert.Equal(30f, BitConverter.ToSingle(stats.Updates[StatKey.CHAMPION_MRES], 0));
        var chat = (ChatMessage)msgs[7];
        Assert.Equal("gl hf", chat.ChatText);
        // Chat wrote 1 at byte 4, which marks the message as not for all.
        Assert.False(chat.IsAllMessage);
    }

    [Fact]
    public void MalformedMessagesKeepTheOthers()
    {
        var msgs = Decode("1.0.0.135", false,
            new PacketBuilder()
                .ActionGroup(1,
                    new Act(Op<ItemSellMessage>(), 7, 1, 0),
                    new Act(Op<BuildingDestroyedMessage>(), 8, 1, 2, 3),   // must be 4 bytes
                    new Act(0xEE, 9, 0xAB))                                // not in the table
                .Chat(2, 1, true, "").Outer(0x8605, 3, new byte[] { 1, 2 }) // second chat too short
                .Action(4, 0xEE, 10, 0xCD)
                .StatUpdates(5, new StatBlock(11, (0, 1, 1f))).Add(0x49, 0x04, 0, 0, 0, 6, 0, 12, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 3, 1)
                .Build(1000f));

        // The three grouped actions yield an ItemSellMessage and one UnparsedActionMessage. The
        // two-byte chat yields nothing. The hand-written stat group, appended without enciphering,
        // becomes an UnparsedMessage.
        Assert.Equal(new[] { typeof(ItemSellMessage), typeof(UnparsedActionMessage), typeof(ChatMessage), typeof(UnparsedActionMessage),
            typeof(StatUpdateMessage), typeof(UnparsedMessage) }, msgs.Select(m => m.GetType()));
        var unparsed = (UnparsedActionMessage)msgs[3];
        Assert.Equal(0xEE, unparsed.Opcode);
        Assert.Equal(new byte[] { 0xCD }, unparsed.Data);
        // A UINT plus a BYTE needs five bytes, so four bytes of data make the constructor throw.
        Assert.Throws<MessageDecodeException>(() => new MultiValueMessage(0f, 1, new byte[] { 1, 2, 3, 4 }, 0x61,
            new[] { MessageValueType.UINT, MessageValueType.BYTE }.ToList()));
    }

    [Fact]
    public void ActionIdsAreFilteredAfterTeamSetup()
    {
        // The slot equals the ID for each added ItemUse, so the surviving slots show which action
        // IDs were kept.
        Func<ushort, byte, PacketBuilder, PacketBuilder> act = (id, slot, b) => b.Action(id, Op<ItemUseMessage>(), 1, slot, 0, 0);
        var b1 = new PacketBuilder();
        act(3, 0, act(9, 9, b1));                 // before team setup: no filtering
        b1.TeamSetup(1, 1, "x");
        // After the setup, the expected result drops the second 5, the second 7 and the final 4.
        // It keeps 6 even though 6 comes after 7.
        foreach (var id in new ushort[] { 5, 5, 7, 6, 7, 8, 4 })
            act(id, (byte)id, b1);
        var msgs = Decode("1.0.0.135", false, b1.Chat(1, 0, true, "end").Build(0f));

        Assert.Equal(new[] { 9, 0, 5, 7, 6, 8 }, msgs.OfType<ItemUseMessage>().Select(m => m.ItemSlot));
        // The closing chat reuses ID 1 from the team setup and is still decoded.
        Assert.Equal("end", msgs.OfType<ChatMessage>().Single().ChatText);
    }

    [Fact]
    public void PacketHeadersAndSkippedCodes()
    {
        var withTick = new PacketBuilder().Add(0, 7, 0x01, 0x05, 1, 2, 3, 4, 5, 6)  // tick 7, ping: 6 bytes skipped
            .Outer(0x8700, 1, new byte[10])                                   // unknown 0x8NNN: skipped by length
            .Action(1, Op<ItemSellMessage>(), 5, 2, 0).Build(0f);
        withTick.bytes[4] = 128;                                              // game tick header: messages from 8
        var empty = TestReplay.Packet(0f, 0, 0, 0, 0, 0xFF, 0xFF, 0x86, 0x05);
        var shortPacket = TestReplay.Packet(0f, 1, 2);

        // The two-byte packet and the nine-byte packet are read first and must add no messages.
        var msgs = Decode("1.0.0.135", false, shortPacket, empty, withTick);

        Assert.Equal(5u, ((ItemSellMessage)msgs.Single()).ActiveEntityID);
    }

    [Theory]
    [InlineData("1.0.0.134", typeof(ItemBuyMessagePre135), new byte[] { 2, 0x4C, 0x04, 0, 0, 3, 0 })]
    [InlineData("1.0.0.137", typeof(ItemBuyMessage135), new byte[] { 0x4C, 0x04, 0, 0, 2, 3, 0, 0 })]
    [InlineData("1.0.0.138", typeof(ItemBuyMessage138), new byte[] { 0x4C, 0x04, 0, 0, 2, 3, 0 })]
    public void ItemBuyLayoutFollowsClientVersion(string version, Type type, byte[] data)
    {
        // 0x4C, 0x04 is the little-endian short 0x044C = 1100. The pre-135 layout puts slot 2
        // first and the item at 1. The 137 and 138 layouts put the item at 0, the slot at 4 and
        // the quantity at 5, and differ only in length: 8 bytes against 7.
        var msg = (ItemBuyMessageBase)Decode(version, false,
            new PacketBuilder().Action(1, Op<ItemBuyMessageBase>(), 20, data).Build(0f)).Single();

        Assert.IsType(type, msg);
        Assert.Equal(new[] { 2, 1100, 3 }, new[] { msg.ItemSlot, msg.ItemNumber, msg.Quantity });
    }

    [Fact]
    public void DerivedPowerUseAndRefreshFillTheirBases()
    {
        // The payload holds 101 as an Int32 at 1 and 0x10 as a uint at 38, then twelve zero bytes
        // and a final 9, which comes back as MysterySlice. The attacker ID is patched in at 6.
        var power = PacketBuilder.Cat(Bytes(34, 1, BitConverter.GetBytes(101)), new byte[] { 0, 0, 1, 3, 0x10, 0, 0, 0 }, new byte[12], new byte[] { 9 });
        BitConverter.GetBytes(0x40000050u).CopyTo(power, 6);
        // The payload is one inventory set: slot 4, quantity 2 and item 1100 at 4. It ends with
        // three Int32 values, the last being entity 0x40000060.
        var refresh = PacketBuilder.Cat(new byte[] { 0, 1, 4, 2, 0x4C, 4, 0, 0 }, new byte[16], BitConverter.GetBytes(2), BitConverter.GetBytes(0), BitConverter.GetBytes(0x40000060u));
        var msgs = Decode("1.0.0.135", false, new PacketBuilder()
            .Action(1, Op<PowerUseMessage>(), 0x40000050, power).Action(2, Op<EntityRefreshMessage>(), 0x40000050, refresh).Build(0f));

        var use = (PowerUseMessage)msgs[0];
        Assert.Equal(new object[] { 101, 0x40000050u, 0 }, new object[] { use.AttackType, use.AttackerID, use.MainCoordinates.Count });
        Assert.Equal(new uint[] { 0x40000050, 0, 0x10 }, use.EntityIDs);
        Assert.Equal(new byte[] { 9 }, use.MysterySlice);
        var inv = ((EntityRefreshMessage)msgs[1]).Sets.Single();
        Assert.Equal(new[] { 4, 2, 1100 }, new[] { inv.Slot, inv.Quantity, inv.ItemCode });
        Assert.Equal(new uint[] { 0x40000050, 0x40000060 }, msgs[1].EntityIDs);
    }
}
