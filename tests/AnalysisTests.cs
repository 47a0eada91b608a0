/*
 * Builds small synthetic games with the statically imported GameBuilder, turns each into GameData
 * and checks what the analysis derives: player totals, inventories and stats, team breakdowns,
 * definition tables chosen by client version, the map guessed from turret spawns, generated entity
 * names and reference lookups. Event calls such as Kill, Death, Buy and EffectStart take a
 * timestamp first; for Kill and Death the victim comes before the killer, as the death-event test
 * shows by reading back KilledID and KillerID. Expected values are traced from the inputs, so a
 * changed analysis rule shows up as a failing tuple assertion. One GameData is shared lazily by
 * every reference-lookup case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Stats.DataModel;
using Stats.Events;
using Stats.Messages;
using Xunit;
using static GameBuilder;

/// <summary>
/// Tests in this xUnit collection run one after another, never in parallel with each other.
/// </summary>
[Collection("Utils")]
public class AnalysisTests
{
    /// <summary>
    /// Power and effect ids fed to the builder; the definition tables resolve them to names, e.g.
    /// BlueFx to Crest of the Ancient Golem and RedFx to Blessing of the Lizard Elder.
    /// </summary>
    const int Flash = 0x06496EA8, Ignite = 0x0364AF1C, DragonFx = 0x0429D77E, BaronFx = 0x0E0D6482, RedFx = 0x0CC98D72, BlueFx = 0x047BCF1D;
    /// <summary>
    /// Net ids for one spawned minion and one monster; Minion1 + 1 serves as a second minion.
    /// </summary>
    const uint Minion1 = 0x4000a001, Monster1 = 0x4000b001;

    /// <summary>
    /// A bare subclass so the tests can build a PowerInfoBase for a game, a player id and a power
    /// id.
    /// </summary>
    class PowerInfo : PowerInfoBase { public PowerInfo(GameData d, uint p, int id) : base(d, p, id) { } }

    [Fact]
    public void AnalysesPlayersThroughGameData() // job 5
    {
        // The rune list holds 5245 twice, which the Runes assertion expects as Strength:2; the
        // Kill at 20 has Blue as killer and the one at 30 has Blue as victim, giving one kill and
        // one death.
        var g = TwoPlayers(24).Info(Blue, new[] { 5245, 5245, 5317 }, new[] { (4112, (byte)3) }, Flash, Ignite)
            .Minion(0x1234, Minion1, 1, 0).Buy(10, Blue, 0, 1055).Kill(20, Purple, Blue).Assist(25, Blue, Purple, 0x1234)
            .Kill(30, Blue, Purple).Death(40, Minion1, Blue).StatUpdate(50, Blue, (1, 2, 61.5f)).Game();

        Assert.Equal(("Summoner's Rift", "1.0.0.135"), (g.Map.Name, g.ClientVersion));
        var p = g.BlueTeam.Single();
        // Player names take the form champion/summoner, so splitting Purple's name on the slash
        // yields the summoner.
        Assert.Equal("Bob", g.PurpleTeam.Single().Name.Split('/')[1]);
        Assert.Equal(("Annie/Alice", "Annie", 1001, 2, 3), (p.Name, p.Definition.Name, p.AccountID, p.Slot, p.TeamSlot));
        Assert.Equal((1, 1, 1, 1), (p.Kills, p.Deaths, p.Assists, p.MinionKills));
        Assert.Equal(("Doran's Blade", 61.5f), (p.Inventory[0].Item.Name, p.AD));
        Assert.Equal(new[] { "Strength:2", "Resilience:1" }, p.Runes.Select(r => r.Key.Name + ":" + r.Value));
        Assert.Equal("Brute Force:3", p.Masteries.Select(m => m.Key.Name + ":" + m.Value).Single());
        Assert.Equal(new[] { "Flash", "Ignite" }, p.SummonerSpells.Select(s => s.Name));
    }

    [Fact]
    public void BreaksDownTeamsThroughGameData() // job 6
    {
        // Blue kills a champion, a minion, a turret and a purple inhibitor, takes gold from the
        // unit whose dragon effect ends at 140 and gets the baron and red-buff effects, while
        // Purple only gets the blue buff.
        var b = (SRBreakdownInfo)TwoPlayers(24).Minion(0x1234, Minion1, 1, 0).Kill(100, Purple, Blue).Death(110, Minion1, Blue)
            .Death(120, 0x40000004, Blue).Building(130, MapData.SummonersRiftMap.PurpleInhibitorIDs[0], Blue)
            .Gold(140, Blue, 0x4000d001).EffectEnd(140, 0x4000d001, DragonFx).EffectStart(150, Blue, BaronFx)
            .EffectStart(160, Blue, RedFx).EffectStart(170, Purple, BlueFx).Game().BreakdownStats;

        Assert.Equal((1, 0, 1, 0, 1, 0, 1, 0), (b.BlueKills, b.PurpleKills, b.BlueTurretKills, b.PurpleTurretKills,
            b.BlueInhibitorKills, b.PurpleInhibitorKills, b.BlueMinionKills, b.PurpleMinionKills));
        Assert.Equal((1, 1, 1, 0, 0, 1), (b.BlueDragonKills, b.BlueBaronKills, b.BlueRedBuffs, b.BlueBlueBuffs, b.PurpleRedBuffs, b.PurpleBlueBuffs));
    }

    [Fact]
    public void ReadsDefinitionsAndCountsPowerUses() // job 7
    {
        var annie = ChampionDefinitionDictionary.Instance132.GetByName("Annie");
        Assert.Equal((6, 0.579f, 48f), (annie.AbilityIDs.Count, annie.BaseAttackSpeed, (float)annie.BaseStats[StatKey.CHAMPION_AD]));
        Assert.Equal("Summon: Tibbers", PowerDefinitionDictionary.Instance132[annie.AbilityIDs[3]].Name);
        Assert.Equal("Greater Mark of Strength", RuneDefinitionDictionary.Instance132[5245].FullName);
        Assert.Equal(MasteryDefinition.MasteryTree.Defense, MasteryDefinitionDictionary.Instance133[4213].Tree);
        Assert.Equal(10f, ItemDefinitionDictionary.Instance133[1055].Bonuses[0].BonusValue);
        Assert.Equal("Crest of the Ancient Golem", EffectDefinitionDictionary.Instance132[BlueFx].Name);
        Assert.Equal("Blue Top Nexus turret", TurretDefinitionDictionary.SRTurrets_129[0x4000000A].Name);

        // Only Blue's two uses of power 101 count: Purple's use of 101 and Blue's use of 102 are
        // left out.
        var g = TwoPlayers(24, "1.0.0.129").PowerUse(10, Blue, 101).PowerUse(11, Blue, 101).PowerUse(12, Purple, 101).PowerUse(13, Blue, 102).Game();
        var info = new PowerInfo(g, Blue, 101);
        Assert.Equal(("Disintegrate", 2), (info.Power.Name, info.UseCount));
        // An id missing from the power table gives a null Power instead of throwing.
        Assert.Null(new PowerInfo(g, Blue, 999).Power);
    }

    [Fact]
    public void WritesAndReadsDeathEvents() // job 8
    {
        uint inhib = MapData.SummonersRiftMap.PurpleInhibitorIDs[0];
        // The gold value 300.9 is expected back as a KillerGoldValue of 300, and the two trailing
        // ids as assisters.
        var g = TwoPlayers(24).Kill(100, Purple, Blue, 300.9f, 0x1234, 0x1235).Death(110, 0x40000004, Blue).Building(120, inhib, Blue).Game();
        var events = new List<GameEventBase> { new ChampionDeathEvent(g.MessageDump.OfType<BasicKillMessage>().Single()),
            new TurretDeathEvent(g.MessageDump.OfType<NonChampionDeathMessage>().Single()) { Team = 1 },
            new InhibitorDeathEvent(g.MessageDump.OfType<BuildingDestroyedMessage>().Single()) };

        // Serializing through the base-type list checks that each derived event, including the
        // Team set in its initializer, survives a round trip.
        var ser = new DataContractSerializer(typeof(List<GameEventBase>));
        var ms = new MemoryStream();
        ser.WriteObject(ms, events);
        // The stream must be rewound before reading, or ReadObject would start at its end.
        ms.Position = 0;
        var back = ((List<GameEventBase>)ser.ReadObject(ms)).Cast<DeathEventBase>().ToList();

        Assert.Equal(new[] { 100f, 110f, 120f }, back.Select(e => e.Timestamp));
        Assert.Equal(new uint[] { Purple, 0x40000004, inhib }, back.Select(e => e.KilledID));
        Assert.All(back, e => Assert.Equal(Blue, e.KillerID));
        var kill = (ChampionDeathEvent)back[0];
        Assert.Equal(300, kill.KillerGoldValue);
        Assert.Equal(new uint[] { 0x1234, 0x1235 }, kill.Assisters);
        Assert.Equal(1, ((TurretDeathEvent)back[1]).Team);
    }

    [Theory]
    [InlineData("1.0.0.129", 350, 3f)]
    [InlineData("1.0.0.132", 350, 3f)]
    [InlineData("1.0.0.133", 300, 4f)]
    [InlineData("1.0.0.138", 300, 4f)]
    public void VersionPicksDefinitionTables(string version, int bootsPrice, float bruteForce)
    {
        var g = new GameBuilder(version).Game();
        Assert.Equal((bootsPrice, bruteForce, "Annie"), (g.ItemDefs[1001].Price, g.MasteryDefs[4112].Bonuses[0].BonusValue, g.ChampionDefs[1].Name));
    }

    [Fact]
    public void UnsupportedVersionThrows()
    {
        Assert.Throws<NotSupportedException>(() => new GameBuilder("1.0.0.139").Game());
    }

    [Theory]
    [InlineData(21, "Summoner's Rift", typeof(SRBreakdownInfo))]
    [InlineData(20, "Crystal Scar", typeof(BreakdownInfoBase))]
    [InlineData(12, "Twisted Treeline", typeof(BreakdownInfoBase))]
    public void MapFromTurretSpawns(int turrets, string map, Type breakdown)
    {
        // 21 turret spawns mean Summoner's Rift, 20 Crystal Scar and 12 Twisted Treeline; only the
        // Summoner's Rift case expects the SRBreakdownInfo subtype.
        var g = new GameBuilder().Turrets(turrets).Game();
        Assert.Equal((map, breakdown), (g.Map.Name, g.BreakdownStats.GetType()));
    }

    [Theory]
    [InlineData(24)]
    [InlineData(12)]
    public void FixedTurretNamesWinAndMatchTurretDefinitions(int turrets)
    {
        // One spawned turret is swapped for an extra id; every known turret id must still be named
        // from its definition, with double spaces collapsed and "turret" capitalized, while the
        // extra id keeps its spawned name.
        var g = new GameBuilder().Turrets(turrets - 1).Turret(0x40000099, "Turret_Extra").Game();
        var defs = turrets == 24 ? TurretDefinitionDictionary.SRTurrets_129 : TurretDefinitionDictionary.TTTurrets_129;
        Assert.Equal(turrets, defs.Count);
        foreach (var d in defs)
            Assert.Equal(d.Value.Name.Replace("  ", " ").Replace(" turret", " Turret"), g.NameTable[(uint)d.Key]);
        Assert.Equal("Turret_Extra", g.NameTable[0x40000099]);
    }

    [Fact]
    public void NamesSpawnedEntities()
    {
        // Expected minion names trace as the kind from the fourth Minion argument (0 MELEE, 1
        // CASTER, 2 SIEGE) followed by the third, then side and lane from the spawner (UnknUnk for
        // an unknown one) and the id's last two hex digits; projectiles join the owner's name or
        // raw number with Projectile and the low byte.
        var g = TwoPlayers(24).Minion(MapData.SummonersRiftMap.BlueSpawnerIDs[1], 0x4000ab12, 5, 2).Minion(0x1234, 0x4000ab13, 1, 0)
            .Minion(MapData.SummonersRiftMap.PurpleSpawnerIDs[0], 0x4000ab14, 2, 1).Projectile(0x40000c01, Blue)
            .Projectile(0x400000ff, 300).Projectile(0x40000c02, 0x40000c03).Champion(0x40000c03, 1, "Late", "Ryze").Placeable(0x400000c1, "Ward").Game();
        // Owner 0x40000c03 is added as a champion only after its projectile, and the expected name
        // still shows its decimal number 1073744899.
        Assert.Equal(new[] { "SIEGE5BlueMid-12", "MELEE1UnknUnk-13", "CASTER2PurpTop-14", "Annie/AliceProjectile01", "300Projectileff", "1073744899Projectile02", "Wardc1" },
            new uint[] { 0x4000ab12, 0x4000ab13, 0x4000ab14, 0x40000c01, 0x400000ff, 0x40000c02, 0x400000c1 }.Select(id => g.NameTable[id]));
    }

    [Theory]
    [InlineData(24, 1, "Golem (Blue)")]
    [InlineData(24, 7, "Golem (Purple)")]
    [InlineData(24, 6, "Golem")]
    [InlineData(12, 3, "Golem (Blue)")]
    [InlineData(12, 4, "Golem (Purple)")]
    [InlineData(12, 8, "Golem")]
    public void MonsterSideFromCamp(int turrets, int camp, string name)
    {
        // The digits after the monster name are dropped and the side comes from the camp: with 24
        // turrets camp 1 is Blue, 7 Purple and 6 neither; with 12 turrets camps 3, 4 and 8 play
        // those roles.
        Assert.Equal(name, new GameBuilder().Turrets(turrets).Monster(Monster1, "Golem4.1.2", (byte)camp).Game().NameTable[Monster1]);
    }

    [Fact]
    public void TeamsFromTeamByte()
    {
        // Team byte 1 puts a champion in BlueTeam and 0 in PurpleTeam; champion 3 with byte 2
        // lands in neither.
        var g = new GameBuilder().Champion(1, 1, "A", "Annie").Champion(2, 0, "B", "Ashe").Champion(3, 2, "C", "Ryze").Champion(4, 1, "D", "Alistar").Game();
        Assert.Equal(new uint[] { 1, 4 }, g.BlueTeam.Select(p => p.ID));
        Assert.Equal(new uint[] { 2 }, g.PurpleTeam.Select(p => p.ID));
    }

    [Theory]
    [InlineData(Blue, typeof(string), "Annie/Alice")]
    [InlineData(0x40000099u, typeof(string), "1073741977")]
    [InlineData(1, typeof(ChampionDefinition), "Annie")]
    [InlineData(101, typeof(PowerDefinition), "Disintegrate")]
    [InlineData(5245, typeof(RuneDefinition), "Strength")]
    [InlineData(4112, typeof(MasteryDefinition), "Brute Force")]
    [InlineData(1001, typeof(ItemDefinition), "Boots of Speed")]
    [InlineData(RedFx, typeof(EffectDefinition), "Blessing of the Lizard Elder")]
    [InlineData(99999, typeof(string), "99999")]
    public void LooksUpReferences(object value, Type type, string name)
    {
        // Values that match nothing, such as 99999 or an unnamed net id, fall back to their
        // decimal string.
        var g = Shared.Value;
        Assert.IsType(type, g.LookupReference(value));
        Assert.Equal(name, g.GetRefName(value));
    }

    /// <summary>
    /// Built on first use and reused by every LooksUpReferences case, so those cases must not
    /// change it.
    /// </summary>
    static readonly Lazy<GameData> Shared = new Lazy<GameData>(() => TwoPlayers(24).Game());

    [Fact]
    public void PlayerStateBeforeCutoff()
    {
        var g = TwoPlayers(24).Kill(10, Purple, Blue).Assist(15, Blue, Purple, 0x1234).Kill(20, Purple, Blue).Assist(20, Blue, Purple, 0x1234)
            .Kill(30, Blue, Purple).Buy(10, Blue, 0, 1036).Buy(20, Blue, 1, 1001).StatUpdate(10, Blue, (1, 2, 60f), (1, 7, 25f), (1, 5, 1.2f), (2, 0, 5f))
            .StatUpdate(20, Blue, (1, 2, 70f)).StatUpdate(15, Purple, (1, 2, 99f)).Game();
        // A cutoff of 20 keeps only events strictly before it: the kill, assist, buy and stat
        // update at 20 are missing from early but present in late.
        var early = new PlayerInfo(Blue, g, 20f);
        var late = g.BlueTeam.Single();
        Assert.Equal((1, 0, 1, 2, 1, 2), (early.Kills, early.Deaths, early.Assists, late.Kills, late.Deaths, late.Assists));
        Assert.Equal((null, "Boots of Speed"), (early.Inventory[1].Item?.Name, late.Inventory[1].Item.Name));
        // Late TotalAD of 95 matches the latest AD of 70 plus the 25 sent as stat (1,7); Purple's
        // update of 99 does not touch Blue.
        Assert.Equal((60f, 70f, 95f), (early.AD, late.AD, late.TotalAD));
        Assert.Equal(1.2f * 0.579f, late.AttackSpeed, 5);
        // Stat (2,0) has no named key and is kept as an UnknownStatValue holding the float sent.
        Assert.Equal(5f, ((UnknownStatValue)late.Stats[new StatKey(2, 0)]).FloatValue);
    }

    [Fact]
    public void PlayerKillsByKindOfVictim()
    {
        // Blue kills one minion, the monster, a turret and an unknown id; the second minion falls
        // to Purple and the unknown id counts in no category.
        var p = TwoPlayers(24).Minion(0x1234, Minion1, 1, 0).Minion(0x1234, Minion1 + 1, 1, 0).Monster(Monster1, "Wolf", 2)
            .Death(10, Minion1, Blue).Death(11, Minion1 + 1, Purple).Death(12, Monster1, Blue).Death(13, 0x40000004, Blue).Death(14, 0x4000eeee, Blue)
            .Game().BlueTeam.Single();
        Assert.Equal((1, 1, 1), (p.MinionKills, p.MonsterKills, p.TurretKills));
    }

    [Fact]
    public void InventoryReplaysBuysSellsUsesAndRefreshes()
    {
        // Slot by slot: three potions used twice leave 2; a sold slot is empty; one refresh fills
        // slot 2 with item 1055 and another empties slot 3; a buy and sell of boots both at 30
        // leave the boots in slot 4; Purple's buy leaves Blue's slot 5 empty.
        var p = TwoPlayers(24).Buy(10, Blue, 0, 2003, 3).Use(20, Blue, 0, 2).Buy(10, Blue, 1, 1036).Sell(20, Blue, 1, 0)
            .Refresh(10, Blue, 2, 1, 1055).Buy(10, Blue, 3, 1036).Refresh(20, Blue, 3, 0, 0)
            .Buy(30, Blue, 4, 1001).Sell(30, Blue, 4, 0).Buy(10, Purple, 5, 1036).Game().BlueTeam.Single();
        Assert.Equal(new[] { "Health Potion:2", ":0", "Doran's Blade:1", ":0", "Boots of Speed:1", ":0" },
            p.Inventory.Select(s => s.Item?.Name + ":" + s.Quantity));
    }

    [Fact]
    public void BreakdownCountsKillsBuildingsAndMinions()
    {
        uint inhib = MapData.SummonersRiftMap.BlueInhibitorIDs[2];
        // Turret 0x40000004 lost to Minion1 counts for Blue, yet the purple inhibitor lost to
        // Minion1 counts for no team, so Blue has one turret and no inhibitor kills.
        var b = TwoPlayers(24).Minion(0x1234, Minion1, 1, 0).Kill(10, Purple, Blue).Kill(50, Purple, Blue).Kill(90, Blue, Purple)
            .Death(100, 0x40000004, Minion1).Death(101, 0x40000001, Purple).Death(102, 0x40000013, Purple).Death(103, Minion1, Purple)
            .Building(110, inhib, Purple).Building(111, MapData.SummonersRiftMap.PurpleInhibitorIDs[0], Minion1).Game().BreakdownStats;
        Assert.Equal((2, 1, 1, 2, 0, 1, 0, 1), (b.BlueKills, b.PurpleKills, b.BlueTurretKills, b.PurpleTurretKills,
            b.BlueInhibitorKills, b.PurpleInhibitorKills, b.BlueMinionKills, b.PurpleMinionKills));
    }

    [Fact]
    public void MultiKillsFromGapsBetweenKills()
    {
        var g = TwoPlayers(24);
        // Blue's streaks: 100, 105, 112 make a triple, 130 stands alone after an 18 s gap, 200 and
        // 208 make a double and 500 to 505 a penta; so an 8 s gap still continues a streak.
        foreach (float t in new[] { 100f, 105, 112, 130, 200, 208, 500, 501, 502, 503, 504, 505 }) g.Kill(t, Purple, Blue);
        // Purple's 300 to 305 is a penta, while 400 and 409, 9 s apart, make no double.
        foreach (float t in new[] { 300f, 301, 302, 303, 304, 305, 400, 409 }) g.Kill(t, Blue, Purple);
        var b = g.Game().BreakdownStats;
        // A streak longer than five counts as a penta.
        Assert.Equal(new[] { 1, 1, 0, 1 }, b.BlueMultiKills);
        Assert.Equal(new[] { 0, 0, 0, 1 }, b.PurpleMultiKills);
    }

    [Fact]
    public void AcesLastUntilFirstRespawn()
    {
        const uint Purple2 = 0x40000052;
        // Blue aces at 105.5 once both purple players are dead, ending at the respawn at 120 (14.5
        // s), then again from 130 to 140 (10 s), for 24.5 s; the deaths at 150 and 161 have no
        // later respawn and are expected not to count.
        var b = TwoPlayers(24).Champion(Purple2, 0, "Carl", "Ryze").Kill(100, Purple, Blue).Kill(105.5f, Purple2, Blue).Respawn(120, Purple)
            .Kill(130, Purple, Blue).Respawn(140, Purple).Respawn(141, Purple2).Kill(150, Blue, Purple).Kill(160, Purple, Blue).Kill(161, Purple2, Blue).Game().BreakdownStats;
        Assert.Equal((2, 24.5f, 0, 0f), (b.BlueAceCount, b.BlueAceTime, b.PurpleAceCount, b.PurpleAceTime));
        Assert.Equal(new[] { 105.5f, 130f }, b.BlueAces.Select(a => a.StartTime));
    }

    [Fact]
    public void DragonsBaronsAndBuffs()
    {
        // Only the dragon at 50 has a Gold message to Purple before its effect ends; the two at 60
        // and 70 have none and are expected as Blue's.
        var b = (SRBreakdownInfo)TwoPlayers(24).Gold(50, Purple, 0x4000d001).EffectEnd(50, 0x4000d001, DragonFx).EffectEnd(60, 0x4000d002, DragonFx)
            .EffectEnd(70, 0x4000d003, DragonFx).EffectStart(5, Blue, BaronFx).EffectStart(1200, Blue, BaronFx).EffectStart(1200.3f, Blue, BaronFx)
            .EffectStart(1205, Purple, BaronFx).EffectStart(1600, Purple, BaronFx).EffectStart(10, Blue, RedFx).EffectStart(11, Blue, RedFx)
            .EffectStart(12, Purple, BlueFx).EffectStart(13, Purple, RedFx).Game().BreakdownStats;
        // Of Blue's baron effects at 5, 1200 and 1200.3 and Purple's at 1205 and 1600, one each is
        // expected to count.
        Assert.Equal((2, 1, 1, 1), (b.BlueDragonKills, b.PurpleDragonKills, b.BlueBaronKills, b.PurpleBaronKills));
        // Unlike the barons, Blue's red buffs at 10 and 11 count separately.
        Assert.Equal((2, 0, 1, 1), (b.BlueRedBuffs, b.BlueBlueBuffs, b.PurpleRedBuffs, b.PurpleBlueBuffs));
    }
}
