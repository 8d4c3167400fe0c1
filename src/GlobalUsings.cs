// Names that the first commit's files use for a namespace or a type under another name.

// The dungeon scenes' follow camera is GameCamera; SceneUI, ChestController, UI_GVGEvent_Logic and
// UI_SpinousBallTrapEvent_Logic call it by its older name DungeonsCamera (as MultiBaseApp does for
// its GameCamera property).
global using DungeonsCamera = GameCamera;

// Many files name sub-namespaces by their last part only (Serialize.Goods, Guilds.GuildMember,
// NetPacket.SnapshotPlayer, Protocol.ProtocolBridge, Utils.TLog) while importing just the parent
// namespace, which C# does not resolve.
global using Serialize = WelbeDex.Classes.DataDesc.Serialize;
global using Guilds = WelbeDex.Classes.DataDesc.Guilds;
global using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;
global using Protocol = WelbeDex.Classes.Net.Protocol;
global using Utils = ElvaZoEngine.Utils;

// Types that BattleApp and MultiCardEventBehaviour name otherwise: the fight screen's battle type
// (OnFightBattleType.PVE, src/EnumAliases.cs) and a card's selection state in the card game.
global using OnFightBattleType = UI_OnFight_Logic.BattleType;
global using EmCardState = UI_CardEvent_Card_Logic.SelectState;

// The window base: UI_HeirloomTips_Logic names it UIBase.BaseUIView (and UI_Heirloom_Logic imports
// UIBase), every other file BaseUIView.
global using BaseUIView = UIBase.BaseUIView;
