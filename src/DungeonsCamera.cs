// The dungeon scenes' follow camera is GameCamera; SceneUI, ChestController, UI_GVGEvent_Logic and
// UI_SpinousBallTrapEvent_Logic call it by its older name DungeonsCamera (as MultiBaseApp does for
// its GameCamera property).
global using DungeonsCamera = GameCamera;
