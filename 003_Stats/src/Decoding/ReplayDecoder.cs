/*
 * The concrete decoder: turns each action of a group into its message class through OpcodeTable.
 * An unknown opcode gives UnparsedActionMessage. A message that fails to decode is left out; the
 * others of the group are kept and handed on in a MessageDecodeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.Messages;
using Stats.Utils;

namespace Stats.Decoding
{
    class ReplayDecoder : Decoder
    {
        internal delegate ActionMessage Creator(float ts, ActionMessageSkeleton action, int build);

        internal class ActionOpcode
        {
            public Type MessageClass;
            public Creator Create;
        }

        /// <summary>
        /// Action opcode -> message class. The opcode values are this program's own numbering (the
        /// game's values are not known from outside); replays decoded here, the tests and the
        /// recorder's stand-in game all use this table. 0x8C is the one the message names itself.
        /// 0xFF cannot be an opcode: it marks an action group.
        /// </summary>
        internal static readonly Dictionary<int, ActionOpcode> OpcodeTable = new Dictionary<int, ActionOpcode>()
        {
            { 0x01, Op((t, e, d) => new ClockSyncMessage(t, d)) },
            { 0x02, Op((t, e, d) => new ChampionSpawnMessage(t, e, d)) },
            { 0x03, Op((t, e, d) => new MinionSpawnMessage(t, e, d)) },
            { 0x04, Op((t, e, d) => new MonsterSpawnMessage(t, e, d)) },
            { 0x05, Op((t, e, d) => new TurretSpawnMessage(t, e, d)) },
            { 0x06, Op((t, e, d) => new PlaceableSpawnMessage(t, e, d)) },
            { 0x07, Op((t, e, d) => new ProjectileSpawnMessage(t, e, d)) },
            { 0x08, Op((t, e, d) => new DominionUnk1_MaybeSpawnMessage(t, e, d)) },
            { 0x10, Op((t, e, d) => new BasicKillMessage(t, e, d)) },
            { 0x11, Op((t, e, d) => new ChampionDeathMessage(t, e, d)) },
            { 0x12, Op((t, e, d) => new NonChampionDeathMessage(t, e, d)) },
            { 0x13, Op((t, e, d) => new AssistNotifyMessage(t, e, d)) },
            { 0x14, Op((t, e, d) => new ShortKillNote(t, e, d)) },
            { 0x15, Op((t, e, d) => new BuildingDestroyedMessage(t, e, d)) },
            { 0x16, Op((t, e, d) => new ChampionRespawnMessage(t, e, d)) },
            { 0x17, Op((t, e, d) => new GoldAwardMessage(t, e, d)) },
            { 0x20, Op((t, e, d) => new AutoAttackMessage(t, e, d)) },
            { 0x21, Op((t, e, d) => new AutoTargetChangeMessage(t, e, d)) },
            { 0x22, Op((t, e, d) => new DamageReportMessage(t, e, d)) },
            { 0x23, Op((t, e, d) => new PowerUseMessage(t, e, d)) },
            { 0x24, Op((t, e, d) => new ProjectileCollideMessage(t, e, d)) },
            { 0x25, Op((t, e, d) => new MovingEffectTrackMessage(t, e, d)) },
            { 0x30, Op((t, e, d) => new EffectStartMessage(t, e, d)) },
            { 0x31, Op((t, e, d) => new EffectUpdateMessage(t, e, d)) },
            { 0x32, Op((t, e, d) => new EffectEndMessage(t, e, d)) },
            { 0x33, Op((t, e, d) => new MassEffectStartMessage(t, e, d)) },
            { 0x34, Op((t, e, d) => new MassEffectEndMessage(t, e, d)) },
            { 0x35, Op((t, e, d) => new UnknownAuraEffectMessage(t, e, d)) },
            { 0x36, Op((t, e, d) => new ShieldUpdateMessage(t, e, d)) },
            { 0x37, Op((t, e, d) => new BonusUpdateMessage(t, e, d)) },
            { 0x40, Op((t, e, d) => new HealthUpdateMessage(t, e, d)) },
            { 0x41, Op((t, e, d) => new HealthRegenMessage(t, e, d)) },
            { 0x42, Op((t, e, d) => new SkillUpdateMessage(t, e, d)) },
            { 0x43, Op((t, e, d) => new SummonerInfoMessage(t, e, d)) },
            { 0x44, Op((t, e, d) => new DominionNexusHealthMessage(t, e, d)) },
            // Item buy layout by client build: before 135, 135 to 137, from 138.
            { 0x50, new ActionOpcode() { MessageClass = typeof(ItemBuyMessageBase), Create = (t, a, b) =>
                b < 135 ? new ItemBuyMessagePre135(t, a.ActiveEntityID, a.Data)
                : b < 138 ? (ItemBuyMessageBase)new ItemBuyMessage135(t, a.ActiveEntityID, a.Data)
                : new ItemBuyMessage138(t, a.ActiveEntityID, a.Data) } },
            { 0x51, Op((t, e, d) => new ItemSellMessage(t, e, d)) },
            { 0x52, Op((t, e, d) => new ItemUseMessage(t, e, d)) },
            { 0x60, Null("GameStart") },
            { 0x61, Multi(MessageValueType.UINT, MessageValueType.FLOAT, MessageValueType.COORDINATE) },
            { 0x66, Op((t, e, d) => new EntityRefreshMessage(t, e, d)) },
            { 0x8C, Op((t, e, d) => new UnknownEffectMessage_8c(t, e, d)) },
        };

        /// <summary>
        /// The first opcode in OpcodeTable that gives the message class T.
        /// </summary>
        internal static int OpcodeOf<T>()
        {
            return OpcodeTable.First(op => op.Value.MessageClass == typeof(T)).Key;
        }

        private static ActionOpcode Op<T>(Func<float, uint, byte[], T> create) where T : ActionMessage
        {
            return new ActionOpcode() { MessageClass = typeof(T), Create = (t, a, b) => create(t, a.ActiveEntityID, a.Data) };
        }

        private static ActionOpcode Null(string name)
        {
            return new ActionOpcode() { MessageClass = typeof(NullActionMessage), Create = (t, a, b) => new NullActionMessage(t, a.ActiveEntityID, a.Data, a.Opcode, name) };
        }

        private static ActionOpcode Multi(params MessageValueType[] types)
        {
            return new ActionOpcode() { MessageClass = typeof(MultiValueMessage), Create = (t, a, b) => new MultiValueMessage(t, a.ActiveEntityID, a.Data, a.Opcode, types.ToList()) };
        }

        /// <summary>
        /// The client build, the last part of the version ("1.0.0.135" gives 135).
        /// </summary>
        private int build;

        public ReplayDecoder(ReplayFile basefile, bool debug = false)
            : base(basefile, debug)
        {
            string version = basefile.clientVersion ?? "";
            Int32.TryParse(version.Substring(version.LastIndexOf('.') + 1), out build);
        }

        protected override IEnumerable<LolMessage> interpretActionGroup(float ts, IEnumerable<ActionMessageSkeleton> actions)
        {
            var messages = new List<LolMessage>();
            Exception failure = null;
            byte[] failedData = null;

            foreach (var action in actions)
            {
                try
                {
                    ActionOpcode op;
                    if (OpcodeTable.TryGetValue(action.Opcode, out op))
                        messages.Add(op.Create(ts, action, build));
                    else
                        messages.Add(new UnparsedActionMessage(ts, action.ActiveEntityID, action.Opcode, action.Data));
                }
                catch (Exception ex)
                {
                    if (failure == null)
                    {
                        failure = ex;
                        failedData = action.Data;
                    }
                }
            }

            if (failure != null)
                throw new MessageDecodeException("An action message was malformed", failure, failedData, messages);

            return messages;
        }
    }
}
