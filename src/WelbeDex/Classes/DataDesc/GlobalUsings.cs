// Names of this data layer that the game's files use without a using that reaches them
// (Serialize and Guilds are in src/GlobalUsings.cs): `Setting.MultiSetting` under
// `using WelbeDex.Classes.DataDesc.Serialize;` (a using does not bring in the namespaces nested
// in it), the quality enum as `Quality.X`, and `DescObject`/`Ground` in files with no DataDesc using.
global using Setting = WelbeDex.Classes.DataDesc.Serialize.Setting;
global using DescObject = WelbeDex.Classes.DataDesc.DescObject;
global using Ground = WelbeDex.Classes.DataDesc.Serialize.Ground;
global using static WelbeDex.Classes.DataDesc.DescObject;
